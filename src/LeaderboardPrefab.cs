/*
 * Fills one scoreboard row: SetScores writes the name, kills, deaths and ping as decimal text plus
 * the rank sprite; SetMyColor separately tints the background with myColor, so a row never given
 * it keeps its prefab colour.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's row on the scoreboard.
/// </summary>
public class LeaderboardPrefab : MonoBehaviour
{
    public Text txt_playerName;
    public Text txt_kills;
    public Text txt_deaths;
    public Text txt_ping;
    public Image img_rank;
    public Image img_background;
    public Color myColor;

    public void SetScores(string playerName, int kills, int deaths, int ping, Sprite rank)
    {
        txt_playerName.text = playerName;
        txt_kills.text = kills.ToString();
        txt_deaths.text = deaths.ToString();
        txt_ping.text = ping.ToString();
        img_rank.sprite = rank;
    }

    public void SetMyColor()
    {
        img_background.color = myColor;
    }
}
