/*
 * xUnit tests of a soldier's life, each starting a battle as Alice through the Play and Battle
 * helpers. They cover deploying a class with its saved level, the team picked on restart, and hits
 * scaled by body part with the hurt display. They also cover a kill that credits the killer while
 * the victim waits on the death camera before redeploying.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoldierTests
{
    [Fact]
    public void DeployGivesTheClassItsStatsTeamPropsItemsAndWeapons()
    {
        // Alice joins an empty battle and is put on Red Force.
        Play.ToBattle("Alice");
        Assert.Equal("Red Force", DeploymentManager.myTeam.name);
        // A heavy at saved level 3 gets 135 health and a speed of 0.975; the medic below, with no
        // saved level, has 100.
        EncryptedPlayerPrefs.SetInt("heavyLevel", 3);
        PlayerHealth ph = Battle.Deploy("act_DeployHeavy");

        Assert.Equal(135, ph.health);
        Assert.Equal(0.975f, ph.GetComponent<CoverShooter.CharacterMotor>().Speed, 3);
        Assert.Equal(("Alice", "Red Force", Color.red), (ph.txt_PlayerName.text, ph.playerTeam, ph.txt_PlayerName.color));
        // The body's first child holds the gear: the heavy shows the vest but not helmet1, and
        // exactly one of the three beards.
        Transform body = ph.transform.GetChild(0);
        Assert.False(body.Find("helmet1").gameObject.activeSelf);
        Assert.True(body.Find("vest").gameObject.activeSelf);
        Assert.Equal(1, new[] { "beard1", "beard2", "beard3" }.Count(b => body.Find(b).gameObject.activeSelf));
        PlayerInventory inv = ph.GetComponent<PlayerInventory>();
        // The heavy carries only the ammo pack, and its first consumable shows a count of two.
        Assert.True(inv.btn_Ammopack.activeSelf && !inv.btn_Medipack.activeSelf && !inv.btn_AntiTank.activeSelf);
        Assert.Equal("2", inv.consumables[0].txt_consumableCount.text);
        Assert.Equal("rifle", ph.GetComponent<PlayerWeapons>().currentWeapon._name);
        Assert.False(ScoreManager.deploymentMainScreen.activeSelf);
        // The soldier's camera becomes the world's current camera.
        Assert.Equal(ph.playerCam.transform, WorldManager.currentCamera);

        // After death the deployment screen shows again; a medic with no saved level has the base stats.
        Play.Run("wait 5", "click World act_Suicide", "wait 1.3");
        // 5 s after deploying the suicide button works; 1.3 s after it the soldier is destroyed
        // and the deployment screen is back.
        Assert.False(ph);
        Assert.True(ScoreManager.deploymentScreen.activeInHierarchy);
        EncryptedPlayerPrefs.DeleteKey("medicLevel");
        ph = Battle.Deploy("act_DeployMedic");
        Assert.Equal(100, ph.health);
        Assert.True(ph.GetComponent<PlayerInventory>().btn_Medipack.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void TeamIsTheOneWithFewerPlayers()
    {
        Play.ToBattle("Alice");
        PhotonNetwork.AddRemotePlayer("Bob").SetTeam(PunTeams.Team.red);
        // Bob is already red, so the restart puts Alice on blue; the result is checked after a 0.1
        // s wait.
        Play.Get<ScoreManager>("World").Restart();
        Play.Run("wait 0.1");
        Assert.Equal("Blue Force", DeploymentManager.myTeam.name);
        // The team is set both in DeploymentManager and as her Photon team.
        Assert.Equal(PunTeams.Team.blue, PhotonNetwork.player.GetTeam());
    }

    [Fact]
    public void HitsUseTheMultiplierSpareFriendsAndShowTheHurt()
    {
        Play.ToBattle("Alice");
        PlayerHealth alice = Battle.Deploy("act_DeployAssault");
        PlayerHealth bob = Battle.Remote("Bob", "Blue Force", alice.transform.position + new Vector3(3, 0, 0));
        int aliceView = alice.pv.viewID;

        // A 20-point head hit takes 60 from Bob's 100, three times the damage, so his bar scales
        // to 40 / 100 = 0.4 and the HUD adds a headshot bonus.
        Assert.False(Battle.HitBox(bob, "head").TakeDamageFromSoldier(20, aliceView, false));
        Assert.Equal(40, bob.currentHealth);
        Assert.Equal(0.4f, bob.othersHealthBar.localScale.x, 3);
        Assert.Equal(("ENEMY HIT +20", "HEADSHOT BONUS +10"), (ScoreHudManager.txt_enemyHit.text, ScoreHudManager.txt_headShotBonus.text));
        // Bob's 20-point legs hit leaves Alice at 105.
        Assert.True(Battle.HitBox(alice, "legs").TakeDamageFromSoldier(20, bob.pv.viewID, false));
        Assert.Equal(105, alice.currentHealth);

        // Bob's legs hit takes half; Alice's bar turns red under 30 and points at Bob.
        Assert.False(Battle.HitBox(bob, "legs").TakeDamageFromSoldier(40, aliceView, false));
        // The 40-point legs hit is halved to 20, taking Bob from 40 to 20.
        Assert.Equal(20, bob.currentHealth);
        // The TakeDamage RPC applies the 80 as given: 105 - 80 = 25, which is under 30, so the bar
        // turns red with alpha 200/255.
        alice.pv.RPC("TakeDamage", PhotonTargets.All, 80, bob.pv.viewID, false);
        Assert.Equal(("25", new Color(1, 0, 0, 200f / 255)), (alice.txt_Health.text, alice.myHealthBar.GetComponent<Image>().color));
        // Bob stands 3 units along +x, and the direction marker points at him with a z rotation of
        // 270 degrees.
        Assert.True(alice.img_direction.enabled);
        Assert.Equal(270f, alice.direction.localRotation.eulerAngles.z, 1);
        // The suicide button is hidden right after the hurt and back after 5.1 s.
        Assert.False(WorldManager.btn_suicide.activeSelf);
        Play.Run("wait 5.1");
        Assert.True(WorldManager.btn_suicide.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void KillCreditsTheKillerAndTheVictimRedeploysAfterTheDeathCamera()
    {
        Play.ToBattle("Alice");
        PlayerHealth alice = Battle.Deploy("act_DeployAssault");
        PlayerHealth bob = Battle.Remote("Bob", "Blue Force", alice.transform.position + new Vector3(3, 0, 0));
        // 150 chest damage kills Bob. His hitbox is switched off, and Alice gets a kill, a rating
        // point and a red team point.
        Battle.HitBox(bob, "chest").TakeDamageFromSoldier(150, alice.pv.viewID, false);

        Assert.True(bob.isDead);
        Assert.False(Battle.HitBox(bob, "chest").gameObject.activeSelf);
        Assert.Equal(1, PhotonNetwork.player.GetScore("kills"));
        Assert.Equal(1, EncryptedPlayerPrefs.GetInt("rating"));
        Assert.Equal(1, Play.Get<ScoreManager>("World").redPoint);
        // A red teammate's kill at the same moment sends its point too: both count.
        Play.Get<ScoreManager>("World").pv.RPC("AddPointRedTeam", PhotonTargets.All, 1);
        Assert.Equal(2, Play.Get<ScoreManager>("World").redPoint);
        Assert.Equal("Alice killed Bob", Play.Get<WorldManager>("World").txt_notification.text);
        // The HUD shows the victim's name upper-cased with +33, and a single kill icon.
        Assert.Equal("BOB  +33", ScoreHudManager.txt_killedPlayer.text);
        Assert.Single(ScoreHudManager.icons);

        PlayerHealth carl = Battle.Remote("Carl", "Blue Force", alice.transform.position + new Vector3(0, 0, 6));
        // Carl kills Alice by RPC: she gets a death and her rating drops back to 0, while no kill
        // is counted for Carl here.
        alice.pv.RPC("TakeDamage", PhotonTargets.All, 200, carl.pv.viewID, false);
        Assert.Equal(1, PhotonNetwork.player.GetScore("death"));
        Assert.Equal(0, EncryptedPlayerPrefs.GetInt("rating"));
        Assert.Equal(0, carl.pv.owner.GetScore("kills"));
        // 1.1 s later the death camera follows Carl and is the current camera, and the deployment
        // screen is not yet shown.
        Play.Run("wait 1.1");
        Assert.True(alice.deathCam.gameObject.activeSelf);
        Assert.Equal(carl.transform, alice.deathCam.target);
        Assert.Equal(alice.deathCam.transform, WorldManager.currentCamera);
        Assert.False(ScoreManager.deploymentScreen.activeInHierarchy);

        // Dead, the soldier has no suicide button, and the handler does nothing then or after.
        Play.Run("wait 4", "click World act_Suicide");
        Assert.Equal(1, PhotonNetwork.player.GetScore("death"));
        Assert.False(WorldManager.btn_suicide.activeSelf);
        // After 1.1 s more the soldier is gone and the deployment screen is back; the death count
        // stays at 1 throughout.
        Play.Run("wait 1.1", "click World act_Suicide");
        Assert.False(alice);
        Assert.True(ScoreManager.deploymentScreen.activeInHierarchy);
        Assert.False(WorldManager.btn_suicide.activeSelf);
        Assert.Equal(1, PhotonNetwork.player.GetScore("death"));
        Play.NoErrors();
    }
}
