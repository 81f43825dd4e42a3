using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Plays the start's commands, as a user types them.</summary>
static class Play
{
    public static string Run(params string[] lines)
    {
        return string.Concat(lines.Select(Host.Execute));
    }

    public static T Get<T>(string objectName)
    {
        return Host.Find(objectName).GetComponent<T>();
    }

    public static object Field(object target, string field)
    {
        return target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
    }

    /// <summary>From the start to the battle: the probe, Europe, the name, Online Battle.</summary>
    public static void ToBattle(string playerName)
    {
        Host.Start();
        Run("wait 0.2", "click Menu act_EUServer", "wait 0.1", "type if_playerName " + playerName, "click Menu act_OnlineBattle", "wait 0.2");
        Assert.Equal(2, Engine.sceneIndex);
        // The score HUD is static: as in a new process, nothing is pending and its window is closed.
        ScoreHudManager.tmp_warSupplyPoint = ScoreHudManager.warsupplyPoint = 0;
        Run("wait 4.1");
    }

    public static void NoErrors()
    {
        Assert.Empty(Engine.errors);
    }
}

/// <summary>The battle's players: the local soldier, and remote ones through the server stand-in.</summary>
static class Battle
{
    public static PlayerHealth Deploy(string handler)
    {
        Play.Run("click World " + handler, "wait 0.1");
        return Play.Get<PlayerHealth>(PhotonNetwork.player.NickName);
    }

    /// <summary>A remote player's soldier near the given one, set up as its own client does.</summary>
    public static PlayerHealth Remote(string nickName, string team, Vector3 position, string prefab = "assault")
    {
        PhotonPlayer player = PhotonNetwork.AddRemotePlayer(nickName);
        player.SetTeam(team == "Red Force" ? PunTeams.Team.red : PunTeams.Team.blue);
        PlayerHealth ph = PhotonNetwork.RemoteInstantiate(player, prefab, position, Quaternion.identity).GetComponent<PlayerHealth>();
        ph.pv.RPC("SetupSoldier", PhotonTargets.All, 0, 1f, 100, 100);
        ph.pv.RPC("SetTeamMesh", PhotonTargets.All, team, nickName);
        Engine.Frame();
        return ph;
    }

    public static SoldierHitBox HitBox(PlayerHealth ph, string name)
    {
        return ph.transform.GetChild(0).Find(name).GetComponent<SoldierHitBox>();
    }
}
