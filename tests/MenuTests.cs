using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartUpSavesADefaultNameOrShowsTheSavedOne()
    {
        Host.Start();
        MenuManager mm = Play.Get<MenuManager>("Menu");
        // With nothing saved, start-up makes a name of Player plus digits and saves that same text
        // under playername.
        Assert.Matches(new Regex("^Player[0-9]+$"), mm.if_playerName.text);
        Assert.Equal(mm.if_playerName.text, EncryptedPlayerPrefs.GetString("playername"));
        // Start-up also sets quality level 1 and shows level 1 at rank Private, with its sprite.
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        LevelingManager lm = Play.Get<LevelingManager>("Menu");
        Assert.Equal("1", lm.txt_MenuLevel.text);
        Assert.Equal("Private", lm.txt_MenuRank.text);
        Assert.Equal("rank Private", lm.img_MenuRank.sprite.name);

        // These saved values are read back after act_ChangeServer and a 0.1 s wait; the menu
        // components are fetched again instead of reusing mm.
        EncryptedPlayerPrefs.SetString("playername", "Bob");
        EncryptedPlayerPrefs.SetString("sound", "off");
        EncryptedPlayerPrefs.SetInt("level", 7);
        Play.Run("click Menu act_ChangeServer", "wait 0.1");
        Assert.Equal("Bob", Play.Get<MenuManager>("Menu").if_playerName.text);
        // Sound off mutes the listener, and level 7 shows the rank Corporal.
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("Corporal", Play.Get<LevelingManager>("Menu").txt_MenuRank.text);
        Play.NoErrors();
    }

    [Fact]
    public void FirstStartProbesEachRegionThenListsThem()
    {
        Host.Start();
        // Pings are set before the first frame so the probe at start sees them.
        PhotonNetwork.SetPing(CloudRegionCode.eu, 50);
        PhotonNetwork.SetPing(CloudRegionCode.us, 150);
        PhotonNetwork.SetPing(CloudRegionCode.asia, 250);
        MenuManager mm = Play.Get<MenuManager>("Menu");
        Assert.True(mm.gettinServerListScreen.activeSelf);
        Play.Run("wait 0.2");

        Assert.False(mm.gettinServerListScreen.activeSelf);
        Assert.True(mm.serverScreen.activeSelf);
        // 50 shows green, 150 yellow and 250 red.
        Assert.Equal(("50", Color.green), (mm.txt_euPing.text, mm.txt_euPing.color));
        Assert.Equal(("150", Color.yellow), (mm.txt_usPing.text, mm.txt_usPing.color));
        Assert.Equal(("250", Color.red), (mm.txt_asPing.text, mm.txt_asPing.color));
        Assert.Equal("1", mm.txt_asPlayers.text);
        // Probing lists the regions without connecting.
        Assert.False(PhotonNetwork.connected);
    }

    [Fact]
    public void ChosenRegionIsSavedConnectsAndCanBeChanged()
    {
        Host.Start();
        MenuManager mm = Play.Get<MenuManager>("Menu");
        Play.Run("wait 0.2", "click Menu act_ASServer", "wait 0.1");
        // Choosing Asia saves the code asia under hasServer and connects.
        Assert.Equal("asia", EncryptedPlayerPrefs.GetString("hasServer"));
        Assert.True(PhotonNetwork.connected);
        Assert.True(mm.btn_OnlineBattle.activeSelf);

        // The connection drops: the Connect button connects to the saved region again.
        PhotonNetwork.Disconnect();
        Play.Run("wait 0.1");
        // After a drop, Connect is offered and Online Battle is hidden.
        Assert.True(mm.btn_Connect.activeSelf);
        Assert.False(mm.btn_OnlineBattle.activeSelf);
        Play.Run("click Menu act_Connect", "wait 0.1");
        Assert.True(PhotonNetwork.connected && mm.btn_OnlineBattle.activeSelf);

        // A saved region connects at start; Change server forgets it and probes again.
        PhotonNetwork.Disconnect();
        // Reloading scene 0 with a saved region goes straight to the connecting background.
        SceneManagerLoad(0);
        Assert.True(Play.Get<MenuManager>("Menu").connectingBG.activeSelf);
        Play.Run("click Menu act_ChangeServer", "wait 0.05");
        // Change server deletes the saved region and shows the probe screen again.
        Assert.False(EncryptedPlayerPrefs.HasKey("hasServer"));
        Assert.True(Play.Get<MenuManager>("Menu").gettinServerListScreen.activeSelf);
    }

    [Fact]
    public void ConnectWithNoSavedRegionFallsBackToEurope()
    {
        Host.Start();
        PhotonNetwork.SetPing(CloudRegionCode.eu, 42);
        Play.Run("wait 0.2", "click Menu act_Connect", "wait 0.1");
        Assert.True(PhotonNetwork.connected);
        // GetPing returns the 42 set for Europe, showing which region was used.
        Assert.Equal(42, PhotonNetwork.GetPing());
    }

    [Fact]
    public void OnlineBattleCreatesARoomForFourteenOrJoinsOne()
    {
        Host.Start();
        Play.Run("wait 0.2", "click Menu act_OnlineBattle", "wait 0.1");
        // Online Battle before a region is chosen opens no room and stays in scene 0.
        Assert.Null(PhotonNetwork.room);
        Assert.Equal(0, Engine.sceneIndex);

        Play.Run("click Menu act_EUServer", "wait 0.1", "type if_playerName Alice", "click Menu act_OnlineBattle", "wait 0.2");
        // With Europe chosen and a name typed, the battle loads as scene 2.
        Assert.Equal(2, Engine.sceneIndex);
        // The first player creates a room of 14 and is its master client; the typed name becomes
        // the nickname and is saved, and the level score is 1.
        Assert.Equal(14, PhotonNetwork.room.MaxPlayers);
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Equal("Alice", PhotonNetwork.player.NickName);
        Assert.Equal("Alice", EncryptedPlayerPrefs.GetString("playername"));
        Assert.Equal(1, PhotonNetwork.player.GetScore("level"));
        Assert.True(PhotonNetwork.isMessageQueueRunning);
        Play.Run("wait 1");
        // After a further 1 s, the battle timer reads 09:59.
        Assert.Equal("09:59", Play.Get<ScoreManager>("World").txt_Timer.text);

        // Bob stays in the room while Alice leaves through the match ad; her next battle joins it.
        string room = PhotonNetwork.room.Name;
        PhotonNetwork.AddRemotePlayer("Bob");
        // Two separate 0.1 s waits run before Online Battle is clicked again; the room name must
        // match and Alice must no longer be master.
        Play.Run("click World ShowRewardedAd", "wait 0.1", "wait 0.1", "click Menu act_OnlineBattle", "wait 0.2");
        Assert.Equal(room, PhotonNetwork.room.Name);
        Assert.False(PhotonNetwork.isMasterClient);
        Play.NoErrors();
    }

    [Fact]
    public void ArmoryShowsOneTabAndEasesTheCameraToItsView()
    {
        Host.Start();
        MenuInterface mi = Play.Get<MenuInterface>("Menu");
        // Play.Field reads private fields by reflection; a misspelt name makes GetField return
        // null and the call throw NullReferenceException.
        GameObject soldiers = (GameObject)Play.Field(mi, "tab_soldierScreen");
        GameObject tanks = (GameObject)Play.Field(mi, "tab_tankScreen");
        Transform camera = (Transform)Play.Field(mi, "myCamera");
        Play.Run("click Menu act_Armory");
        Assert.True(((GameObject)Play.Field(mi, "armoryScreen")).activeSelf && !mi.GetComponent<MenuManager>().mainScreen.activeSelf);
        // The armory opens on the soldiers tab, with the main screen hidden.
        Assert.True(soldiers.activeSelf && !tanks.activeSelf);
        // The balance shows; the upgrade and its cost wait for a unit to be chosen.
        UpgradeStatsManager usm = Play.Get<UpgradeStatsManager>("Armory");
        Assert.True(Play.Get<UpgradeManager>("Armory").txt_warsupply.gameObject.activeInHierarchy);
        // Neither the upgrade button nor the next cost is shown before a unit is chosen.
        Assert.False(usm.btn_Upgrade.activeInHierarchy || usm.nextCostParent.activeInHierarchy);

        Play.Run("click Menu act_Tanks", "wait 0.5");
        Assert.True(tanks.activeSelf && !soldiers.activeSelf);
        Vector3 target = ((Transform)Play.Field(mi, "camPos_Tanks")).position;
        float halfway = Vector3.Distance(camera.position, target);
        // Half a second into the tank tab's camera move, the camera is between 0.5 and 9 units
        // from its target.
        Assert.InRange(halfway, 0.5f, 9f);
        Play.Run("wait 1.5");
        Vector3 stopped = camera.position;
        // 1.5 s later it is within a tenth of that distance (under 0.5 if it was 5 away), and over
        // the next second it does not move at all.
        Assert.True(Vector3.Distance(stopped, target) < 0.1f * halfway);
        Play.Run("wait 1");
        Assert.Equal(stopped, camera.position);

        Play.Run("click Menu act_BackFromArmory");
        Assert.True(mi.GetComponent<MenuManager>().mainScreen.activeSelf);
    }

    [Fact]
    public void UpgradesPayTheNextPriceAndAreRefusedWhenShort()
    {
        Host.Start();
        UpgradeManager um = Play.Get<UpgradeManager>("Armory");
        UpgradeStatsManager usm = Play.Get<UpgradeStatsManager>("Armory");
        Play.Run("click Armory act_SelectUnit 4", "click Armory act_SelectAllied");
        Assert.True(um.currentUnit.alliedModel.activeSelf && !um.currentUnit.axisModel.activeSelf);
        Assert.True(usm.tankStatsScreen.activeSelf && !usm.soldierStatsScreen.activeSelf);
        // Unit 4 with its Allied model is the Light Tank, costing 500.
        Assert.Equal(("Light Tank", "500"), (usm.txt_unitName.text, usm.txt_upgradeCost.text));
        // Damage bars read 0.3 now and 0.4 next; the 3 is the decimal precision of the float
        // compare.
        Assert.Equal(0.3f, usm.tank_damage.currentLevel.localScale.x, 3);
        Assert.Equal(0.4f, usm.tank_damage.nextLevel.localScale.x, 3);

        Play.Run("click Armory act_Upgrade", "click Armory act_Upgrade");
        // Two upgrades take the tank to level 3 and leave 500; the next costs 1500, more than is
        // left, so the button shows the short-of-supply colour.
        Assert.Equal(500, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.Equal(3, EncryptedPlayerPrefs.GetInt("lightTankLevel"));
        Assert.Equal("1500", usm.txt_upgradeCost.text);
        Assert.Equal(usm.notEnoughWarSupplyColor, usm.img_Upgrade.color);

        Play.Run("click Armory act_Upgrade");
        // The third click is refused: supply stays 500 and the level stays 3, with star index 2 on
        // and index 3 off.
        Assert.Equal(500, um.totalWarSupply);
        Assert.Equal(3, EncryptedPlayerPrefs.GetInt("lightTankLevel"));
        Assert.Equal("Level 3", usm.txt_currentLevel.text);
        Assert.True(um.currentUnit.upgradeStars[2].activeSelf && !um.currentUnit.upgradeStars[3].activeSelf);

        Play.Run("click Armory act_SelectUnit 0");
        // Unit 0's upgrade button turns green.
        Assert.Equal(usm.upgradeGreenColor, usm.img_Upgrade.color);
        Play.NoErrors();
    }

    [Fact]
    public void AdsPayWarSupplyInTheMenuAndInAMatch()
    {
        Play.ToBattle("Alice");
        Play.Run("click World ShowRewardedAd", "wait 0.1");
        // The rewarded ad in a match ends it: menu scene 0 is back, with no room, and supply is
        // 2600.
        Assert.Equal(2600, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.Equal(0, Engine.sceneIndex);
        Assert.Null(PhotonNetwork.room);

        Play.Run("wait 0.1", "click Armory ShowRewardedAd");
        // A rewarded ad from the armory adds 300 more (2600 + 300 = 2900), shown in the balance
        // text.
        Assert.Equal(2900, EncryptedPlayerPrefs.GetInt("warSupply"));
        Assert.Equal("2900", Play.Get<UpgradeManager>("Armory").txt_warsupply.text);

        Play.Run("click Armory ShowFullScreenAd");
        // Advertisement.shown counts the one full-screen ad.
        Assert.Equal(1, Advertisement.shown);
    }

    /// <summary>
    /// LoadScene only sets the pending scene; the Engine.Frame here performs the load, so the new
    /// scene's objects exist on return.
    /// </summary>
    static void SceneManagerLoad(int index)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(index);
        Engine.Frame();
    }
}
