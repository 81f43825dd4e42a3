/*
 * xUnit tests of tanks, the turret and planes. They cover entering and leaving, stats from the
 * saved level, ownership of the vehicles' network views and the engine values they stream. They
 * also cover damage, repair, destruction, kill credit, and the master freeing vehicles whose
 * driver is gone. EnterLightTank is the shared start for several tests: it deploys Alice and puts
 * her in the light tank.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VehicleTests
{
    /// <summary>
    /// Deploys Alice as assault, waits 5.1 s, enters the light tank and returns it; Alice comes
    /// back through the out parameter.
    /// </summary>
    static TankNetwork EnterLightTank(out PlayerHealth alice)
    {
        Play.ToBattle("Alice");
        alice = Battle.Deploy("act_DeployAssault");
        Play.Run("wait 5.1", "click Alice act_EnterVehicle");
        return Play.Get<TankNetwork>("lightTank");
    }

    [Fact]
    public void TankTakesTheDriversUpgradesAndRankAndIsLeftWithH()
    {
        TankNetwork tank = EnterLightTank(out PlayerHealth alice);
        PlayerVehicleManager pvm = alice.GetComponent<PlayerVehicleManager>();
        Assert.True(tank.isUsing);
        // With the saved level the tank has 41 speed, 2630 torque, 613 health and 43 gun damage;
        // with no saved level, as below, it has 40 speed and 600 health.
        Assert.Equal((41f, 2630f, 613, 43), (tank.tankController.speed, tank.tankController.engineTorque, tank.vehicleHealth.health, tank.gunController.damage));
        // Inside, the tank's camera and UI replace the soldier's UI and body, and this client owns
        // both the tank's view and its main gun's view.
        Assert.True(tank.tankCamera.activeSelf && tank.tankUI.activeSelf && !pvm.soldierUI.activeSelf && !pvm.body.activeSelf);
        Assert.Equal(tank.tankCamera.transform, WorldManager.currentCamera);
        Assert.True(tank.photonView.isMine && tank.mainGunPhotonView.ownerId == PhotonNetwork.player.ID);
        Assert.Equal(("Red Force", "rank Private", "613"), (tank.vehicleHealth.vehicleTeam, tank.rankImage.sprite.name, tank.vehicleHealth.txt_Health.text));
        Assert.True(tank.conquestSoldier.enabled);
        Assert.False(WorldManager.btn_suicide.activeSelf);

        // Leaving is refused while a repair runs.
        Play.Run("key Y", "key H");
        // Y starts a repair, so the first H is refused; H works after 4.5 s.
        Assert.True(tank.isUsing);
        Play.Run("wait 4.5", "key H");
        Assert.False(tank.isUsing);
        // Leaving puts Alice at the tank's spawn point, restores her UI, body and camera, resets
        // the tank's owner to 0 and sets the HUD vehicle to soldier.
        Assert.Equal(tank.spawnPoint.position, alice.transform.position);
        Assert.True(pvm.soldierUI.activeSelf && pvm.body.activeSelf && alice.playerCam.activeSelf);
        Assert.Equal(0, tank.photonView.ownerId);
        Assert.Equal("soldier", ScoreHudManager.myVehicle);
        Play.Run("wait 0.1");
        // The suicide button is back 0.1 s after leaving.
        Assert.True(WorldManager.btn_suicide.activeSelf);

        // Back at the tank without a saved level: the base stats.
        EncryptedPlayerPrefs.DeleteKey("lightTankLevel");
        // Alice is moved 3 units beside the tank so she can enter again.
        alice.transform.position = tank.transform.position + new Vector3(-3, 0, 0);
        Play.Run("wait 2.1", "click Alice act_EnterVehicle");
        Assert.Equal((40f, 600), (tank.tankController.speed, tank.vehicleHealth.health));
        Play.NoErrors();
    }

    [Fact]
    public void MovingTankRunsOverEnemiesAndSendsItsEngineSound()
    {
        TankNetwork tank = EnterLightTank(out PlayerHealth alice);
        // This spot is 2 units ahead of the tank's run-over checker.
        Vector3 front = tank.checkSoldierDestroyer.transform.position + new Vector3(0, 0, 2);
        tank.tankController.engineRunningAudio.volume = 0.3f;
        // Carl is placed there while the engine volume is 0.3, and he stays at 100 health.
        PlayerHealth carl = Battle.Remote("Carl", "Blue Force", front);
        Assert.Equal(100, carl.currentHealth);

        tank.tankController.engineRunningAudio.volume = 0.8f;
        tank.tankController.engineRunningAudio.pitch = 1.2f;
        tank.trailR.material.mainTextureOffset = new Vector2(0.3f, 0);
        tank.trailL.material.mainTextureOffset = new Vector2(0.4f, 0);
        // With volume 0.8 and the track offsets set, Bob, placed 4 units back from that spot, dies
        // at once.
        PlayerHealth bob = Battle.Remote("Bob", "Blue Force", front + new Vector3(0, 0, -4));
        Assert.True(bob.isDead);
        Play.Run("wait 0.2");
        // The next send carries the volume, the pitch and the right and left track offsets, in
        // that order.
        Assert.Equal(new object[] { 0.8f, 1.2f, 0.3f, 0.4f }, tank.photonView.lastSent);

        // Another client's tank reads the same values in the same order.
        TankNetwork heavy = Play.Get<TankNetwork>("heavyTank");
        // Bob drives the heavy tank, and the values it receives are applied in the same order.
        heavy.photonView.TransferOwnership(bob.pv.owner);
        heavy.photonView.RPC("EnterTankRPC", PhotonTargets.AllBuffered, bob.pv.viewID, 1);
        heavy.photonView.Receive(new object[] { 0.7f, 1.1f, 0.25f, 0.5f });
        Assert.Equal((0.7f, 1.1f, 0.25f, 0.5f), (heavy.runningSound.volume, heavy.runningSound.pitch, heavy.trailR.material.mainTextureOffset.x, heavy.trailL.material.mainTextureOffset.x));
        Play.NoErrors();
    }

    [Fact]
    public void MasterFreesAVehicleWhoseDriverIsGone()
    {
        Play.ToBattle("Alice");
        TankNetwork heavy = Play.Get<TankNetwork>("heavyTank");
        TurretNetwork turret = Play.Get<TurretNetwork>("turret");
        PlayerHealth bob = Battle.Remote("Bob", "Blue Force", heavy.transform.position);
        heavy.photonView.TransferOwnership(bob.pv.owner);
        heavy.photonView.RPC("EnterTankRPC", PhotonTargets.AllBuffered, bob.pv.viewID, 2);
        // The EnterTankRPC argument 2 shows the Private rank sprite.
        Assert.Equal("rank Private", heavy.rankImage.sprite.name);
        // Entering the turret with a view ID that names no object marks it in use with no driver.
        turret.photonView.RPC("EnterTurretRPC", PhotonTargets.AllBuffered, 999999, 40);
        Assert.True(turret.isUsing && !turret.currentDriver);

        PhotonNetwork.Destroy(bob.gameObject);
        // An enter that names Bob's destroyed view still marks the tank in use.
        heavy.photonView.RPC("EnterTankRPC", PhotonTargets.AllBuffered, bob.pv.viewID, 2);
        Assert.True(heavy.isUsing);
        // Within 3.1 s the master frees both vehicles and resets the tank's owner to 0.
        Play.Run("wait 3.1");
        Assert.False(heavy.isUsing || turret.isUsing);
        Assert.Equal(0, heavy.photonView.ownerId);
        Play.NoErrors();
    }

    [Fact]
    public void TurretIsEnteredLeftWithHAndDestroyedAndFixedByRpc()
    {
        TankNetwork tank = EnterLightTank(out PlayerHealth alice);
        // H leaves the tank, and after 2.1 s Alice enters the turret.
        Play.Run("key H", "wait 2.1", "click Alice act_EnterVehicle");
        TurretNetwork turret = Play.Get<TurretNetwork>("turret");
        Assert.True(turret.isUsing && turret.turretController.enabled && turret.turretCamera.activeSelf);
        Assert.True(turret.photonView.isMine && turret.pvHorizontal.isMine && turret.pvVertical.isMine);
        // The turret's UI becomes the current UI, and the turret has 800 health.
        Assert.Equal(turret.turretUI, ScoreManager.currentUI);
        Assert.Equal(("turret", "Red Force"), (ScoreHudManager.myVehicle, turret.vehicleHealth.vehicleTeam));
        Assert.Equal(800, turret.vehicleHealth.currentHealth);

        // H leaves the turret: the vertical view's owner goes to 0 and Alice stands at the
        // turret's spawn point.
        Play.Run("key H");
        Assert.False(turret.isUsing);
        Assert.Equal(0, turret.pvVertical.ownerId);
        Assert.Equal(turret.spawnPoint.position, alice.transform.position);

        // TurretDestroyed shows the wrecked model, retags the shelter and plays smoke; FixTurret
        // reverses all three.
        turret.photonView.RPC("TurretDestroyed", PhotonTargets.All);
        Assert.Equal("DestroyedTurret", turret.shelterTurret.tag);
        Assert.True(turret.destroyedTurret.activeSelf && !turret.workingTurret.activeSelf && turret.smokeFX.isPlaying);
        turret.photonView.RPC("FixTurret", PhotonTargets.All);
        Assert.Equal("Turret", turret.shelterTurret.tag);
        Assert.True(turret.workingTurret.activeSelf && !turret.destroyedTurret.activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void PlaneFiresWithHeatDropsBombsAndIsLeftWithF()
    {
        Play.ToBattle("Alice");
        // Deploying the fighter-bomber puts Alice straight into it with these stats.
        Play.Run("click World act_DeployFighterBomber");
        PlaneNetwork plane = Play.Get<PlaneNetwork>("fighterbomber(Clone)");
        PlaneWeapons pw = plane.GetComponent<PlaneWeapons>();
        PlayerHealth alice = Play.Get<PlayerHealth>("Alice");
        Assert.True(plane.isUsing && plane.planeCamera.activeSelf && plane.photonView.isMine);
        Assert.Equal((73f, 420, 5, 160, 5.8f), (plane.flightSystem.Speed, plane.vehicleHealth.health, pw.mg_damage, pw.bomb_damage, pw.bombWeapon.fireRate));

        // An enemy tank ahead is hit by the machine gun: hit marker and metal sound.
        TankNetwork heavy = Play.Get<TankNetwork>("heavyTank");
        // Bob drives the heavy tank for blue, and it is moved 15 units ahead of the plane.
        PlayerHealth bob = Battle.Remote("Bob", "Blue Force", new Vector3(60, 0, 0));
        heavy.photonView.TransferOwnership(bob.pv.owner);
        heavy.GetComponent<SetupTankStats>().SetupMyTank();
        heavy.photonView.RPC("EnterTankRPC", PhotonTargets.AllBuffered, bob.pv.viewID, 1);
        heavy.vehicleHealth.pv.RPC("SetHealthBar", PhotonTargets.All, "Blue Force");
        heavy.transform.position = plane.transform.position + new Vector3(0, 0, 15);
        // One second of fire damages the tank, shows the hit crosshair and the heat screen, and
        // plays a sound whose name starts with metal.
        Play.Run("click fighterbomber(Clone) act_FireDown", "wait 1");
        Assert.True(heavy.vehicleHealth.currentHealth < heavy.vehicleHealth.health);
        Assert.True(pw.img_hitCrosshair.enabled && pw.heatScreen.activeSelf);
        Assert.Equal("metal", HitSoundEffects.source.lastPlayed.name.Substring(0, 5));
        Play.Run("click fighterbomber(Clone) act_FireUP");
        // The tank is moved away before the heat test.
        Play.Get<TankNetwork>("heavyTank").transform.position = new Vector3(46, 0, 0);

        // Firing 3.4 s overheats the gun; it fires again only once cooled.
        Play.Run("click fighterbomber(Clone) act_FireDown", "wait 3.4");
        // After 3.4 s of firing the gun burns and its heat filler turns red.
        Assert.True(pw.isBurning);
        Assert.Equal(Color.red, pw.heatFiller.color);
        // 5.1 s after release the gun has cooled and the heat screen is hidden.
        Play.Run("click fighterbomber(Clone) act_FireUP", "wait 5.1");
        Assert.False(pw.isBurning || pw.heatScreen.activeSelf);

        // The bomb waits for its cooldown, then goes off at the ground by Carl.
        PlayerHealth carl = Battle.Remote("Carl", "Blue Force", alice.transform.position + new Vector3(4, 0, 0));
        pw.bombWeapon.currentFireRate = 0;
        Play.Run("click fighterbomber(Clone) act_Bombardment", "wait 0.1");
        // 0.1 s after the bombardment Carl is unhurt; after the 5.8 s fire rate and a Mouse1 press
        // he is dead.
        Assert.Equal(100, carl.currentHealth);
        Play.Run("wait 5.8", "key Mouse1", "wait 0.1");
        Assert.True(carl.isDead);

        // F: the parachute opens, the pilot is put down and the plane explodes.
        Play.Run("key F");
        // The plane object is destroyed, and the vignette returns to black.
        Assert.False(plane);
        Assert.True(alice.GetComponent<PlayerVehicleManager>().parachute.activeSelf);
        Assert.True(alice.playerCam.activeSelf);
        Assert.Equal(WorldManager.vignetteBlack, WorldManager.img_vignette.color);
        Play.NoErrors();
    }

    [Fact]
    public void FighterAndBigBomberTakeTheirStatsAPlaneWithoutDriverIsDestroyed()
    {
        Play.ToBattle("Alice");
        Play.Run("click World act_DeployFighter");
        PlaneWeapons fighter = Play.Get<PlaneWeapons>("fighter(Clone)");
        // The fighter with its saved level has 84 speed, 43 turn rate, 10 gun damage and 320
        // health.
        Assert.Equal((84f, 43f, 10, 320), (fighter.pn.flightSystem.Speed, fighter.pn.flightSystem.RotationSpeed, fighter.mg_damage, fighter.pn.vehicleHealth.health));

        EncryptedPlayerPrefs.DeleteKey("bomberLevel");
        // With no saved level the bomber's bombardment, started after 10.1 s, gives five
        // explosions within a second.
        Play.Run("click World act_DeployBomber", "wait 10.1", "click bomber(Clone) act_Bombardment", "wait 1");
        Assert.Equal(5, System.Linq.Enumerable.Count(Engine.SceneObjects, o => o.name == "explosion(Clone)"));
        // The base bomber stats are 60 speed and 600 health.
        Assert.Equal((60f, 600), (Play.Get<PlaneNetwork>("bomber(Clone)").flightSystem.Speed, Play.Get<VehicleHealth>("bomber(Clone)").health));

        PlayerHealth bob = Battle.Remote("Bob", "Blue Force", new Vector3(50, 0, 0));
        // A remote fighter whose pilot is destroyed is itself destroyed within 3.5 s.
        PlaneNetwork plane = PhotonNetwork.RemoteInstantiate(bob.pv.owner, "fighter", new Vector3(50, 3, 0), Quaternion.identity).GetComponent<PlaneNetwork>();
        plane.photonView.RPC("EnterPlaneRPC", PhotonTargets.AllBuffered, bob.pv.viewID, 1);
        PhotonNetwork.Destroy(bob.gameObject);
        Play.Run("wait 3.5");
        Assert.False(plane);
        Play.NoErrors();
    }

    [Fact]
    public void OnlyDrivenVehiclesTakeEnemyDamageSmokeWarnRepairAndExplode()
    {
        TankNetwork tank = EnterLightTank(out PlayerHealth alice);
        VehicleHealth vh = tank.vehicleHealth;
        VehicleHitBox heavy = Play.Get<VehicleHitBox>("heavyTank");
        // The heavy tank has no driver; the test expects true from Alice's 100 damage and the
        // tank's health at 0.
        Assert.True(heavy.TakeDamage(100, alice.pv.viewID));
        Assert.Equal(0, heavy.vehicleHealth.currentHealth);
        // Alice's own tank takes nothing from her: the hit returns false and the tank stays at
        // 613.
        Assert.False(tank.GetComponent<VehicleHitBox>().TakeDamage(100, alice.pv.viewID));
        Assert.Equal(613, vh.currentHealth);

        PlayerHealth bob = Battle.Remote("Bob", "Blue Force", tank.transform.position + new Vector3(0, 0, 10));
        // 350 from Bob leaves 263: smoke starts, the bar keeps its normal colour, the vignette
        // stays black and the direction marker shows.
        vh.pv.RPC("TakeDamage", PhotonTargets.All, 350, bob.pv.viewID);
        Assert.True(vh.damagedParticles[0].isPlaying);
        Assert.Equal((vh.normalHealthColor, WorldManager.vignetteBlack), (vh.myHealthBar.GetComponent<Image>().color, WorldManager.img_vignette.color));
        Assert.True(vh.img_direction.enabled);
        // 150 more leaves 113, so the bar turns to the low colour and the vignette to red.
        vh.pv.RPC("TakeDamage", PhotonTargets.All, 150, bob.pv.viewID);
        Assert.Equal((vh.lowHealthColor, WorldManager.vignetteRed), (vh.myHealthBar.GetComponent<Image>().color, WorldManager.img_vignette.color));

        // One repair at a time: 10% of 613 over 4 s.
        Play.Run("click tankUI act_Repair", "wait 1", "click tankUI act_Repair", "wait 3.3");
        // 10% of 613 is 61 in whole points, added once to 113; the second click, made a second
        // into the first repair, adds nothing.
        Assert.Equal(113 + 61, vh.currentHealth);
        Assert.Equal(WorldManager.vignetteBlack, WorldManager.img_vignette.color);

        // Bob destroys the tank: Alice dies with the death camera on him.
        vh.pv.RPC("TakeDamage", PhotonTargets.All, 500, bob.pv.viewID);
        // 500 more destroys the tank, which kills Alice, puts the death camera on Bob and counts
        // her death.
        Assert.False(tank);
        Assert.True(alice.isDead);
        Assert.Equal(bob.transform, alice.deathCam.target);
        Assert.Equal(alice.deathCam.transform, WorldManager.currentCamera);
        Assert.Equal(1, PhotonNetwork.player.GetScore("death"));
        Play.NoErrors();
    }

    [Fact]
    public void DestroyingAnEnemyVehicleCreditsTheKiller()
    {
        Play.ToBattle("Alice");
        PlayerHealth alice = Battle.Deploy("act_DeployAssault");
        TankNetwork heavy = Play.Get<TankNetwork>("heavyTank");
        PlayerHealth bob = Battle.Remote("Bob", "Blue Force", heavy.transform.position);
        heavy.photonView.TransferOwnership(bob.pv.owner);
        // SetupTank sets up the heavy tank with 1200 among its values, and the 1500 damage below
        // exceeds it.
        heavy.photonView.RPC("SetupTank", PhotonTargets.All, 0, 80, 30f, 3500f, 1200, 1200, 5f);
        heavy.photonView.RPC("EnterTankRPC", PhotonTargets.AllBuffered, bob.pv.viewID, 1);
        heavy.vehicleHealth.pv.RPC("SetHealthBar", PhotonTargets.All, "Blue Force");
        // The tank's health bar shows its driver's name.
        Assert.Equal("Bob", heavy.vehicleHealth.txt_PlayerName.text);

        // The destroyer gets the kill, a red point, the notification and a tank kill icon.
        heavy.GetComponent<VehicleHitBox>().TakeDamage(1500, alice.pv.viewID);
        Assert.Equal(1, PhotonNetwork.player.GetScore("kills"));
        Assert.Equal(1, Play.Get<ScoreManager>("World").redPoint);
        Assert.Equal("Alice killed Bob", Play.Get<WorldManager>("World").txt_notification.text);
        Assert.Equal(ScoreHudManager.ic_tank, ScoreHudManager.icons[0].GetComponent<Image>().sprite);
        Assert.StartsWith("BOB  +", ScoreHudManager.txt_killedPlayer.text);
        // The HUD's war supply point reads 600 for this vehicle kill.
        Assert.Equal(500 + 100, ScoreHudManager.tmp_warSupplyPoint);
        Play.NoErrors();
    }
}
