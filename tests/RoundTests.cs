using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    [Fact]
    public void HudAddsHitsKillsStreaksAndAchievementsFadesAndBanks()
    {
        Play.ToBattle("Alice");
        Assert.Equal("2000", ScoreHudManager.txt_MenuWarsupply.text);
        PlayerHealth alice = Battle.Deploy("act_DeployAssault");
        PlayerHealth[] enemies = new[] { "Bob", "Carl", "Dave", "Ed" }
            .Select((name, i) => Battle.Remote(name, "Blue Force", new Vector3(0, 0, i * 10))).ToArray();
        int view = alice.pv.viewID;

        Battle.HitBox(enemies[0], "chest").TakeDamageFromSoldier(30, view, false);
        Play.Run("wait 1");
        Battle.HitBox(enemies[1], "chest").TakeDamageFromSoldier(30, view, false);
        Assert.Equal("ENEMY HIT +20", ScoreHudManager.txt_enemyHit.text);

        // Three headshot kills in one volley: a double and a triple kill, and Headhunter's goal.
        for (int i = 0; i < 3; i++)
        {
            Battle.HitBox(enemies[i], "head").TakeDamageFromSoldier(50, view, false);
        }
        Assert.Equal(ScoreHudManager.ic_headshot, ScoreHudManager.icons[2].GetComponent<Image>().sprite);
        Assert.Equal(("DOUBLE KILL +20", "TRIPLE KILL +30"), (ScoreHudManager.txt_doubeKill.text, ScoreHudManager.txt_tripleKill.text));
        Assert.Equal("ACHIEVEMENT 200", ScoreHudManager.txt_achivement.text);
        Play.Run("wait 1");
        Battle.HitBox(enemies[3], "chest").TakeDamageFromSoldier(200, view, false);
        Assert.Equal(("QUADRUPLE KILL +40", "ALICE  +33"), (ScoreHudManager.txt_quadrupleKill.text, ScoreHudManager.txt_killedPlayer.text));
        Assert.Equal(ScoreHudManager.ic_skull, ScoreHudManager.icons[3].GetComponent<Image>().sprite);
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("achievement_EyeForAnEye"));

        // The HUD fades after 3 s; at 4 s the 493 points are banked as war supply and experience.
        Play.Run("wait 3.5");
        Assert.True(ScoreHudManager.txt_killedPlayer.color.a < 1f);
        Assert.True(ScoreHudManager.hudScreen.activeSelf);
        Play.Run("wait 0.6");
        Assert.False(ScoreHudManager.hudScreen.activeSelf);
        Assert.Equal(2493, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.Equal("2493", ScoreHudManager.txt_MenuWarsupply.text);
        LevelingManager lm = Play.Get<LevelingManager>("World");
        Assert.Equal((5, 85), (EncryptedPlayerPrefs.GetInt("level"), lm.currentExperience));
        Assert.True(lm.levelScreen.activeSelf);
        Assert.Equal(("5", "rank Corporal"), (lm.txt_fx_level.text, lm.img_fx_rank.sprite.name));
        Assert.Equal(5, PhotonNetwork.player.GetScore("level"));
        Play.Run("wait 3.2");
        Assert.False(lm.levelScreen.activeSelf);
        Play.NoErrors();
    }
}
