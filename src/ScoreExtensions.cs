using ExitGames.Client.Photon;

/// <summary>
/// Per-player counters ("level", "ping", "kills", "death") kept in the player's custom properties,
/// so every client in the room sees them.
/// </summary>
public static class ScoreExtensions
{
    public static void SetScore(this PhotonPlayer player, int newScore, string key)
    {
        Hashtable score = new Hashtable();
        score[key] = newScore;
        player.SetCustomProperties(score);
    }

    public static void AddScore(this PhotonPlayer player, int scoreToAddToCurrent, string key)
    {
        player.SetScore(player.GetScore(key) + scoreToAddToCurrent, key);
    }

    public static int GetScore(this PhotonPlayer player, string key)
    {
        object score = player.CustomProperties[key];
        return score is int ? (int)score : 0;
    }
}
