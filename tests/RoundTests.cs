/*
 * xUnit tests that play whole rounds through the Play and Battle helpers. Each test starts a
 * battle as Alice, then acts through hits, RPCs, clicks, key presses and waits passed to Play.Run,
 * which set where each timed step falls. It then checks HUD texts, saved prefs and Photon scores.
 * The tests cover the score HUD, the end of a round, the master's timer, the scoreboard, flag
 * capture, the state sent to a joining player and AI calls. Every test ends with Play.NoErrors.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Follows one volley of hits and kills from the starting war supply to the HUD fading and its
    /// points being banked, with the level-up screen that follows.
    /// </summary>
    [Fact]
    public void HudAddsHitsKillsStreaksAndAchievementsFadesAndBanks()
    {
        Play.ToBattle("Alice");
        // A fresh player starts with 2000 war supply; the bank check below expects exactly 576
        // more.
        Assert.Equal("2000", ScoreHudManager.txt_MenuWarsupply.text);
        // Five remote blue soldiers, Bob to Fay, are placed 10 units apart along z, and their
        // array index picks the victim of each hit below.
        PlayerHealth alice = Battle.Deploy("act_DeployAssault");
        PlayerHealth[] enemies = new[] { "Bob", "Carl", "Dave", "Ed", "Fay" }
            .Select((name, i) => Battle.Remote(name, "Blue Force", new Vector3(0, 0, i * 10))).ToArray();
        // Damage is credited through the attacker's view ID, so every hit below names Alice's
        // view.
        int view = alice.pv.viewID;

        // Two 30-point chest hits a second apart leave Bob and Carl alive; their 50-point head
        // hits below finish them, as the same hit finishes the unhurt Dave.
        Battle.HitBox(enemies[0], "chest").TakeDamageFromSoldier(30, view, false);
        Play.Run("wait 1");
        Battle.HitBox(enemies[1], "chest").TakeDamageFromSoldier(30, view, false);
        Assert.Equal("ENEMY HIT +20", ScoreHudManager.txt_enemyHit.text);

        // Three headshot kills in one volley: a double and a triple kill, and Headhunter's goal.
        for (int i = 0; i < 3; i++)
        {
            // All three head kills come in the same frame, so the streak counts them together and
            // the third icon is a headshot icon.
            Battle.HitBox(enemies[i], "head").TakeDamageFromSoldier(50, view, false);
        }
        Assert.Equal(ScoreHudManager.ic_headshot, ScoreHudManager.icons[2].GetComponent<Image>().sprite);
        Assert.Equal(("DOUBLE KILL +20", "TRIPLE KILL +30"), (ScoreHudManager.txt_doubeKill.text, ScoreHudManager.txt_tripleKill.text));
        Assert.Equal("ACHIEVEMENT 200", ScoreHudManager.txt_achivement.text);
        Play.Run("wait 1");
        // A second later a fourth kill still extends the streak, and the killed-player line shows
        // the victim's name upper-cased with +33.
        Battle.HitBox(enemies[3], "chest").TakeDamageFromSoldier(200, view, false);
        Assert.Equal(("QUADRUPLE KILL +40", "ED  +33"), (ScoreHudManager.txt_quadrupleKill.text, ScoreHudManager.txt_killedPlayer.text));
        // A chest kill shows the skull icon instead of the headshot icon.
        Assert.Equal(ScoreHudManager.ic_skull, ScoreHudManager.icons[3].GetComponent<Image>().sprite);
        // The fifth kill reaches OVERKILL +50.
        Battle.HitBox(enemies[4], "chest").TakeDamageFromSoldier(200, view, false);
        Assert.Equal("OVERKILL +50", ScoreHudManager.txt_overKill.text);
        // After the five kills the saved EyeForAnEye counter stands at 2.
        Assert.Equal(2, EncryptedPlayerPrefs.GetInt("achievement_EyeForAnEye"));

        // The HUD fades after 3 s; at 4 s the 576 points are banked as war supply and experience,
        // which pays the costs of levels 1 to 4 (102, 108, 118, 132).
        Play.Run("wait 3.5");
        // At 3.5 s the killed-player line is partly transparent but the HUD is still up: the fade
        // has begun and nothing has been banked yet.
        Assert.True(ScoreHudManager.txt_killedPlayer.color.a < 1f);
        Assert.True(ScoreHudManager.hudScreen.activeSelf);
        // Another 0.6 s passes the 4 s mark, so the HUD closes and war supply goes from 2000 to
        // 2576 in the prefs and in the menu text.
        Play.Run("wait 0.6");
        Assert.False(ScoreHudManager.hudScreen.activeSelf);
        Assert.Equal(2576, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.Equal("2576", ScoreHudManager.txt_MenuWarsupply.text);
        LevelingManager lm = Play.Get<LevelingManager>("World");
        // 576 experience minus the 102 + 108 + 118 + 132 = 460 needed for levels 1 to 4 leaves 116
        // toward level 5.
        Assert.Equal((5, 116), (EncryptedPlayerPrefs.GetInt("level"), lm.currentExperience));
        Assert.True(lm.levelScreen.activeSelf);
        // The level-up screen shows level 5 with the Corporal rank sprite, and the level is also
        // published as the player's Photon score.
        Assert.Equal(("5", "rank Corporal"), (lm.txt_fx_level.text, lm.img_fx_rank.sprite.name));
        Assert.Equal(5, PhotonNetwork.player.GetScore("level"));
        // The level-up screen is gone 3.2 s later.
        Play.Run("wait 3.2");
        Assert.False(lm.levelScreen.activeSelf);
        Play.NoErrors();
    }

    /// <summary>
    /// Red reaches the win points and the round ends. The test checks the end screen and cameras,
    /// the reward, the reset scores and the rank panel, and that the scene reloads after the
    /// countdown.
    /// </summary>
    [Fact]
    public void RoundEndsAtTheWinPointsWithRewardRankAndFlagsThenRestarts()
    {
        Play.ToBattle("Alice");
        PlayerHealth alice = Battle.Deploy("act_DeployAssault");
        ScoreManager sm = Play.Get<ScoreManager>("World");
        // Two kills and a death are set so the result screen can show the kills and the end can be
        // seen to reset both scores.
        PhotonNetwork.player.AddScore(2, "kills");
        PhotonNetwork.player.AddScore(1, "death");
        // Two red flag captures give the result panel's red flag count.
        sm.pv.RPC("CaptureFlagRed", PhotonTargets.All, 2);
        sm.pv.RPC("AddPointBlueTeam", PhotonTargets.All, 10);
        // The blue bar's scale is 10 points out of the 50 that end the round below: 10 / 50 = 0.2.
        Assert.Equal(("10", 0.2f), (sm.txt_blueTeamPoint.text, sm.blueBG.localScale.x));
        // Red's 50 points end the round at once, with no wait.
        sm.pv.RPC("AddPointRedTeam", PhotonTargets.All, 50);

        Assert.True(sm.endScreen.activeSelf && sm.endingCam.activeSelf && !sm.mainCam.activeSelf);
        Assert.Equal(("VICTORY", "50 - 10", "2", "0", "2"), (sm.txt_resultTopText.text, sm.txt_resultPoints.text, sm.txt_RedFlagCapture.text, sm.txt_BlueFlagCapture.text, sm.txt_resultKills.text));
        // The reward is only checked against a range, 110 to 159 for this victory.
        int reward = int.Parse(sm.txt_resultRewards.text);
        Assert.InRange(reward, 110, 159);
        // The reward is banked at the end, on top of the starting 2000.
        Assert.Equal(2000 + reward, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.Equal((0, 0), (PhotonNetwork.player.GetScore("kills"), PhotonNetwork.player.GetScore("death")));
        // A fresh player is Private with 0 of the 102 experience that level 2 costs.
        Assert.Equal(("Private", "0 / 102", "RANK 2"), (sm.txt_resultRankName.text, sm.txt_resultExperience.text, sm.txt_resultTargetRank.text));
        // Alice's soldier is destroyed at the end, so Unity's bool test on it is false.
        Assert.False(alice);

        // A point after the end starts no second end.
        sm.pv.RPC("AddPointRedTeam", PhotonTargets.All, 1);
        // War supply is unchanged, so the reward was paid only once.
        Assert.Equal(2000 + reward, EncryptedPlayerPrefs.GetInt("warSupply"));
        // After 1.05 s the countdown reads 14; 14 s more, 15.05 s in all, and the scene has
        // reloaded.
        Play.Run("wait 1.05");
        Assert.Equal("Next Battle: 14 seconds...", sm.txt_resultNewRound.text);
        Play.Run("wait 14");
        // The old ScoreManager is destroyed, and the reloaded one starts with its end screen
        // hidden.
        Assert.False(sm);
        Assert.False(Play.Get<ScoreManager>("World").endScreen.activeSelf);
        Play.NoErrors();
    }

    /// <summary>
    /// Covers the master's round timer: its text, pausing when another player is master, closing
    /// the room, the time-out result, and the countdown when the master changes at the end.
    /// </summary>
    [Fact]
    public void MastersTimerShowsMinutesClosesTheRoomEndsAtTimeAndResumesWithANewMaster()
    {
        Play.ToBattle("Alice");
        ScoreManager sm = Play.Get<ScoreManager>("World");
        // SetTimer takes seconds and shows them as mm:ss, so 125 s, which is 2 min 5 s, shows as
        // 02:05.
        sm.SetTimer(125);
        Assert.Equal("02:05", sm.txt_Timer.text);

        // Bob becomes master: this client's timer stops, and resumes when the master comes back.
        PhotonPlayer bob = PhotonNetwork.AddRemotePlayer("Bob");
        // While Bob is master this client does not count down, so after 2 s the text still reads
        // 02:05.
        PhotonNetwork.SetMasterClient(bob);
        Play.Run("wait 2");
        Assert.Equal("02:05", sm.txt_Timer.text);
        // 12 s is set by RPC and the master returns to this client; 3.05 s later the text reads
        // 00:09, three whole seconds off 12.
        sm.pv.RPC("SetTimer", PhotonTargets.All, 12);
        PhotonNetwork.SetMasterClient(PhotonNetwork.player);
        Play.Run("wait 3.05");
        Assert.Equal("00:09", sm.txt_Timer.text);
        // By now the room is no longer open.
        Assert.False(PhotonNetwork.room.IsOpen);

        // Time runs out with blue ahead: the red player, raised to the last level, is defeated.
        sm.pv.RPC("AddPointBlueTeam", PhotonTargets.All, 1);
        // 25000 experience lifts the player to level 30, so the result panel shows RANK 30 as its
        // target rank.
        LevelingManager lm = Play.Get<LevelingManager>("World");
        lm.AddExperience(25000);
        Assert.Equal(30, lm.currentLevel.level);
        // Nine more seconds run the 9 left down to zero; blue leads 1 to 0 and this client is red,
        // so the result is DEFEATED.
        Play.Run("wait 9");
        Assert.Equal(("DEFEATED", "RANK 30"), (sm.txt_resultTopText.text, sm.txt_resultTargetRank.text));
        // The defeat reward range, 50 to 99, lies below the victory range of the points test.
        Assert.InRange(int.Parse(sm.txt_resultRewards.text), 50, 99);

        // A master who takes over at the end counts down to the next battle.
        PhotonNetwork.SetMasterClient(bob);
        // Bob holds master for 0.1 s of the end countdown; once this client takes it back, its
        // countdown still reloads the scene within 15.2 s.
        Play.Run("wait 0.1");
        PhotonNetwork.SetMasterClient(PhotonNetwork.player);
        Play.Run("wait 15.2");
        Assert.False(sm);

        // The master ends the next round on points and leaves with time left: the new master
        // counts down to the battle after.
        sm = Play.Get<ScoreManager>("World");
        // The next round starts with Bob as master, and 1.1 s in an EndGame RPC ends it with time
        // left.
        PhotonNetwork.SetMasterClient(bob);
        Play.Run("wait 1.1");
        sm.pv.RPC("EndGame", PhotonTargets.All, null);
        // When this client becomes master again it runs the countdown, and the scene reloads
        // within 15.2 s.
        PhotonNetwork.SetMasterClient(PhotonNetwork.player);
        Play.Run("wait 15.2");
        Assert.False(sm);
        Play.NoErrors();
    }

    [Fact]
    public void ScoreboardListsEachTeamByKillsWithRanksAndMarksOwnRow()
    {
        Play.ToBattle("Alice");
        Battle.Deploy("act_DeployAssault");
        // Alice has 1 kill and is the only red player, so she fills the single red row.
        PhotonNetwork.player.SetScore(1, "kills");
        PhotonPlayer bob = PhotonNetwork.AddRemotePlayer("Bob"), carl = PhotonNetwork.AddRemotePlayer("Carl");
        bob.SetTeam(PunTeams.Team.blue);
        carl.SetTeam(PunTeams.Team.blue);
        // Carl's 5 kills place him above Bob's 3; Bob's deaths and ping fill his row.
        bob.SetScore(3, "kills");
        bob.SetScore(40, "level");
        bob.SetScore(2, "death");
        bob.SetScore(120, "ping");
        carl.SetScore(5, "kills");
        carl.SetScore(7, "level");
        // With false the plain scoreboard opens; with true the options screen shows inside it as
        // well, as checked below.
        Play.Run("click World act_OpenScoreboard false");

        // While the scoreboard is shown, the current UI and the general buttons are hidden.
        Assert.True(ScoreManager.scoreboardScreen.activeInHierarchy && !ScoreManager.optionsScreen.activeSelf);
        Assert.False(ScoreManager.currentUI.activeSelf || ScoreManager.generalButtonsScreen.activeSelf);
        ScoreManager sm = Play.Get<ScoreManager>("World");
        LeaderboardPrefab[] red = Rows(sm.redList), blue = Rows(sm.blueList);
        // The player's own row has a yellow background; the other rows do not.
        Assert.Equal(("Alice", Color.yellow), (red.Single().txt_playerName.text, red[0].img_background.color));
        // Each team's rows are ordered by kills, highest first.
        Assert.Equal(new[] { "Carl", "Bob" }, blue.Select(r => r.txt_playerName.text));
        Assert.Equal(("2", "120", "3"), (blue[1].txt_deaths.text, blue[1].txt_ping.text, blue[1].txt_kills.text));
        // Levels 40 and 7 both show the Corporal rank sprite.
        Assert.Equal(("rank Corporal", "rank Corporal"), (blue[0].img_rank.sprite.name, blue[1].img_rank.sprite.name));
        Assert.NotEqual(Color.yellow, blue[0].img_background.color);

        Play.Run("click World act_OpenScoreboard false");
        // Opening the scoreboard again does not add a second red row.
        Assert.Single(Rows(sm.redList));
        Play.Run("click World act_CloseScoreboard", "click World act_OpenScoreboard true");
        Assert.True(ScoreManager.optionsScreen.activeInHierarchy);
        Play.Run("click World act_CloseScoreboard");
        // Closing returns to the current UI, and the deployment main screen stays hidden since
        // Alice is deployed.
        Assert.True(ScoreManager.currentUI.activeSelf && !ScoreManager.deploymentMainScreen.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void FlagIsTakenByOneTeamAloneWithHudPointsAndCountedAtTheEnd()
    {
        Play.ToBattle("Alice");
        ConquestFlag flag = Play.Get<ConquestFlag>("flag");
        // Bob, on the blue team, stands on the flag; while he is there for 12 s the flag stays
        // without an owner.
        PlayerHealth bob = Battle.Remote("Bob", "Blue Force", flag.transform.position);
        Battle.Deploy("act_DeployAssault");
        Play.Run("wait 12");
        Assert.Equal("", flag.ownerTeam);

        // Once Bob is gone the flag turns red between 9.8 s and 10.1 s later.
        PhotonNetwork.Destroy(bob.gameObject);
        Play.Run("wait 9.8");
        Assert.Equal("", flag.ownerTeam);
        Play.Run("wait 0.3");
        Assert.Equal("Red Force", flag.ownerTeam);
        ScoreManager sm = Play.Get<ScoreManager>("World");
        // The capture adds one to red's capture count and shows CAPTURING 30 on the HUD.
        Assert.Equal(1, sm.redCaptureFlagScore);
        Assert.Equal("CAPTURING 30", ScoreHudManager.txt_capturing.text);
        // EndGame writes the capture counts into the result panel: 1 for red and 0 for blue.
        sm.pv.RPC("EndGame", PhotonTargets.All, null);
        Assert.Equal(("1", "0"), (sm.txt_RedFlagCapture.text, sm.txt_BlueFlagCapture.text));
        Play.NoErrors();
    }

    [Fact]
    public void MasterSendsItsStateToAJoiningPlayerAndTheTurretOwnerClaimsItsViews()
    {
        Play.ToBattle("Alice");
        PlayerHealth alice = Battle.Deploy("act_DeployAssault");
        // Alice enters a vehicle, leaves it with H, waits and enters again, and ends up in the
        // turret.
        Play.Run("wait 2.1", "click Alice act_EnterVehicle", "key H", "wait 2.1", "click Alice act_EnterVehicle");
        TurretNetwork turret = Play.Get<TurretNetwork>("turret");
        Assert.True(turret.isUsing);
        PhotonPlayer carl = PhotonNetwork.AddRemotePlayer("Carl");
        // Carl's remote fighter is set up by RPC; its sixth argument, 250, is the health it later
        // sends with SyncHealth.
        PhotonView plane = PhotonNetwork.RemoteInstantiate(carl, "fighter", new Vector3(0, 50, 0), Quaternion.identity).GetComponent<PhotonView>();
        plane.RPC("SetupPlane", PhotonTargets.All, 0, 8, 0, 80f, 300, 250, 40f, 0f);
        // One turret view is handed to Carl so the test can see the turret's user take it back.
        turret.pvHorizontal.TransferOwnership(carl);

        // When Dan joins, the master sends the RPCs that give him the current state; only the
        // calls aimed at Dan are gathered.
        PhotonPlayer dan = PhotonNetwork.AddRemotePlayer("Dan");
        Play.Run("wait 0.1");
        string[] sent = PhotonNetwork.sentRPCs.Where(r => r.target == dan).Select(r => r.view.name + "." + r.methodName).ToArray();
        // The list is sorted ordinally so the check does not depend on send order. Alice gets
        // props, team mesh, soldier setup and two health syncs; each vehicle gets a setup and a
        // health sync; the turret gets only a health sync.
        Assert.Equal(new[] { "Alice.SetProps", "Alice.SetTeamMesh", "Alice.SetupSoldier", "Alice.SyncHealth", "Alice.SyncHealth", "fighter(Clone).SetupPlane",
            "fighter(Clone).SyncHealth", "lightTank.SetupTank", "lightTank.SyncHealth", "turret.SyncHealth" }, sent.OrderBy(x => x, System.StringComparer.Ordinal));
        // SetTeamMesh carries the team name, then the player name.
        Assert.Equal(new object[] { "Red Force", "Alice" }, PhotonNetwork.sentRPCs.First(r => r.methodName == "SetTeamMesh").parameters);
        Assert.Equal(250, PhotonNetwork.sentRPCs.Last(r => r.methodName == "SyncHealth" && r.view == plane).parameters[0]);
        // This player owns pvHorizontal again, since Alice is using the turret.
        Assert.Equal(PhotonNetwork.player.ID, turret.pvHorizontal.ownerId);
        Play.Run("wait 1");
        // A second later the turret's health bar shows its user's name.
        Assert.Equal("Alice", turret.vehicleHealth.txt_PlayerName.text);
        Play.NoErrors();
    }

    [Fact]
    public void AICallSendsItsMessageToTheTargetWithOrWithoutTheCaller()
    {
        Play.ToBattle("Alice");
        Battle.Deploy("act_DeployAssault");
        CoverShooter.AICall call = CoverShooter.AICall.Default();
        // Default() gives a call with no target, the Spawn message and PassCaller on, and start
        // settings in patrol mode at the origin with ReturnOnIdle off.
        Assert.Equal((null, "Spawn", true), (call.Target, call.Message, call.PassCaller));
        CoverShooter.AIStartSettings start = CoverShooter.AIStartSettings.Default();
        Assert.Equal((false, CoverShooter.AIStartMode.patrol, Vector3.zero), (start.ReturnOnIdle, start.Mode, start.Position));
        // Making the default call with no target and no caller must raise no error, which NoErrors
        // checks at the end.
        call.Make(null);

        call = new CoverShooter.AICall { Target = Host.Find("World"), Message = "ResetDeployment" };
        // With World as the target, the ResetDeployment message shows the deployment screen.
        call.Make(null);
        Assert.True(ScoreManager.deploymentScreen.activeInHierarchy);
        ScoreManager.CloseScoreboard();
        call.PassCaller = true;
        // After the screen is closed, the same call with PassCaller on and an actor as caller
        // shows it again.
        call.Make(new GameObject("ai").AddComponent<CoverShooter.Actor>());
        Assert.True(ScoreManager.deploymentScreen.activeInHierarchy);
        Play.NoErrors();
    }

    /// <summary>
    /// Returns each child of a list as its LeaderboardPrefab, in child order, which is the order
    /// the rows are shown.
    /// </summary>
    static LeaderboardPrefab[] Rows(GameObject list)
    {
        return Enumerable.Range(0, list.transform.childCount).Select(i => list.transform.GetChild(i).GetComponent<LeaderboardPrefab>()).ToArray();
    }
}
