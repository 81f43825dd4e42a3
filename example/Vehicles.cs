/*
 * Builds the networked objects for tanks, turrets and planes by adding components to new objects
 * and wiring their fields to each other. Each public builder creates a root holding every
 * component it later fetches and assigns its Photon view IDs. It then hangs the hidden UI, camera
 * and effect children on the root and runs the shared Vehicle step before Fill, because Fill nests
 * the bars into the driver UI and the world health UI that Vehicle creates. Driving behaviours are
 * switched off at build time, so a new vehicle sits idle until something enables them. Tanks and
 * turrets take a scene position and explicit view IDs; planes take only a type.
 */
using System.Collections.Generic;
using AirStrikeKit;
using HWRWeaponSystem;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The vehicles: tanks and turrets are scene views of the battle, planes are prefabs. Each has its
/// driver's UI (with the RepairingSystem, so Y repairs only the vehicle driven) and the health bar
/// the others see.
/// </summary>
static class Vehicles
{
    /// <summary>
    /// Uses two consecutive view IDs: viewID for the root and viewID + 1 for the main gun. A tank
    /// built with 1001 also holds 1002, so the next object must start at 1003 or above.
    /// </summary>
    public static GameObject Tank(string name, SetupTankStats.TankType type, Vector3 position, int viewID)
    {
        GameObject root = Obj(name, null, position, typeof(PhotonView), typeof(Rigidbody), typeof(SphereCollider), typeof(RTC_TankController),
            typeof(RTC_TankGunController), typeof(ConquestSoldier), typeof(VehicleHealth), typeof(VehicleHitBox), typeof(TankNetwork), typeof(SetupTankStats));
        root.tag = "Tank";
        // This body sphere carries the Tank tag, so GrenadeBase.Explosion finds the tank through
        // it.
        root.GetComponent<SphereCollider>().radius = 2f;
        root.GetComponent<PhotonView>().viewID = viewID;
        root.GetComponent<SetupTankStats>().tankType = type;
        TankNetwork tn = root.GetComponent<TankNetwork>();
        tn.tankUI = Prefabs.Hidden("tankUI", root);
        // Vehicle fills tn.rs with the RepairingSystem it adds to tankUI, the driver's screen.
        tn.vehicleHealth = Vehicle(root, VehicleHealth.VehicleType.Tank, "tank", tn.tankUI, out tn.rs);
        tn.rigidTank = root.GetComponent<Rigidbody>();
        GameObject gun = Obj("mainGun", root.transform, typeof(Rigidbody), typeof(PhotonView));
        gun.GetComponent<PhotonView>().viewID = viewID + 1;
        tn.rigidMainGun = gun.GetComponent<Rigidbody>();
        tn.mainGunPhotonView = gun.GetComponent<PhotonView>();
        tn.tankCamera = Prefabs.Hidden("tankCamera", root);
        tn.checkSoldierDestroyer = Prefabs.Hidden("checkSoldierDestroyer", root);
        tn.checkSoldierDestroyer.AddComponent<TankHitSoldier>();
        // Both are trigger spheres: the soldier check reaches half a unit past the 2-radius body,
        // and the enter zone reaches 2.5 units past it.
        Trigger(tn.checkSoldierDestroyer, 2.5f);
        Trigger(Obj("enterTrigger", root.transform), 4.5f);
        // The driving, gun and conquest behaviours start disabled. ConquestFlag skips a disabled
        // ConquestSoldier, so an undriven tank never counts toward a capture.
        foreach (Behaviour b in new Behaviour[] { root.GetComponent<RTC_TankController>(), root.GetComponent<RTC_TankGunController>(), root.GetComponent<ConquestSoldier>() })
        {
            b.enabled = false;
        }
        // One AudioSource serves as both the controller's engine audio and TankNetwork's running
        // sound, and it starts silent.
        tn.runningSound = root.GetComponent<RTC_TankController>().engineRunningAudio = Obj("engineSound", root.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        tn.runningSound.volume = 0;
        // TankNetwork is observed by the root view, so it takes part in that view's
        // synchronisation.
        root.GetComponent<PhotonView>().ObservedComponents.Add(tn);
        // Fill must follow Vehicle, because it nests into tankUI and into the worldHealthUI that
        // Vehicle created. The spawn point, wheel and track fields are first touched only after
        // this call.
        Fill(root, tn.vehicleHealth, tn.tankUI);
        // Places the exit spawn point 6 units along the root's local x axis, clear of the 2-radius
        // body.
        tn.spawnPoint.localPosition = new Vector3(6, 0, 0);
        MenuScene.Hide(tn.wheelCollider, tn.trackBones_left, tn.trackBones_right);
        Prefabs.NestFields(tn.vehicleHealth.worldHealthUI, tn, "rankImage");
        return root;
    }

    /// <summary>
    /// Takes three view IDs: viewID for the root, viewID + 1 for the horizontal pivot and viewID +
    /// 2 for the vertical pivot nested under it. A turret built with 2001 therefore holds 2001,
    /// 2002 and 2003.
    /// </summary>
    public static GameObject Turret(string name, Vector3 position, int viewID)
    {
        GameObject root = Obj(name, null, position, typeof(PhotonView), typeof(TurretController), typeof(VehicleHealth), typeof(VehicleHitBox), typeof(TurretNetwork));
        root.GetComponent<PhotonView>().viewID = viewID;
        TurretNetwork tn = root.GetComponent<TurretNetwork>();
        tn.turretUI = Prefabs.Hidden("turretUI", root);
        tn.vehicleHealth = Vehicle(root, VehicleHealth.VehicleType.Turret, "turret", tn.turretUI, out tn.rs);
        tn.turretCamera = Prefabs.Hidden("turretCamera", root);
        tn.pvHorizontal = Obj("horizontal", root.transform, typeof(PhotonView)).GetComponent<PhotonView>();
        tn.pvVertical = Obj("vertical", tn.pvHorizontal.transform, typeof(PhotonView)).GetComponent<PhotonView>();
        tn.pvHorizontal.viewID = viewID + 1;
        tn.pvVertical.viewID = viewID + 2;
        // The 1.5-radius shelter sphere carries the Turret tag. GrenadeBase.Explosion reaches the
        // root's VehicleHitBox from it through GetComponentInParent.
        tn.shelterTurret = Obj("shelterTurret", root.transform, typeof(SphereCollider));
        tn.shelterTurret.tag = "Turret";
        tn.shelterTurret.GetComponent<SphereCollider>().radius = 1.5f;
        tn.destroyedTurret = Prefabs.Hidden("destroyedTurret", root);
        Trigger(Obj("enterTrigger", root.transform), 6f);
        // The controller stays off until it is enabled elsewhere; the enter zone above reaches 6
        // units from the root.
        root.GetComponent<TurretController>().enabled = false;
        Fill(root, tn.vehicleHealth, tn.turretUI);
        tn.spawnPoint.localPosition = new Vector3(3, 0, 0);
        Prefabs.NestFields(tn.vehicleHealth.worldHealthUI, tn, "rankImage");
        return root;
    }

    /// <summary>A plane prefab: the fighter has the machine gun, the bomber the big bomb load, the
    /// fighter bomber both.</summary>
    public static GameObject Plane(SetupPlaneStats.PlaneType type)
    {
        // The object is named by the enum text, which is the prefab name DeploymentManager passes
        // to PhotonNetwork.Instantiate. No view ID is set here.
        GameObject root = Obj(type.ToString(), null, typeof(PhotonView), typeof(Rigidbody), typeof(SphereCollider), typeof(FlightSystem), typeof(PlaneController),
            typeof(WeaponController), typeof(VehicleHealth), typeof(VehicleHitBox), typeof(PlaneNetwork), typeof(PlaneWeapons), typeof(SetupPlaneStats));
        root.tag = "Plane";
        // Kinematic, so physics forces do not move the plane. Together with the Plane tag, the
        // 1-radius sphere is what explosions find.
        root.GetComponent<Rigidbody>().isKinematic = true;
        root.GetComponent<SphereCollider>().radius = 1f;
        root.GetComponent<SetupPlaneStats>().planeType = type;
        PlaneNetwork pn = root.GetComponent<PlaneNetwork>();
        PlaneWeapons pw = root.GetComponent<PlaneWeapons>();
        pn.myRigid = root.GetComponent<Rigidbody>();
        pn.planeUI = Prefabs.Hidden("planeUI", root);
        pn.vehicleHealth = Vehicle(root, VehicleHealth.VehicleType.Plane, "plane", pn.planeUI, out pn.rs);
        pw.rs = pn.rs;
        pn.planeCamera = Prefabs.Hidden("planeCamera", root);
        foreach (Behaviour b in new Behaviour[] { root.GetComponent<FlightSystem>(), root.GetComponent<PlaneController>(), root.GetComponent<WeaponController>() })
        {
            b.enabled = false;
        }
        // A fighter gets the gun only, a bomber gets the bomb only and is marked big, and a
        // fighterbomber gets both. Any other type would get both weapons, since the tests compare
        // only against bomber and fighter.
        pw.hasMachineGun = type != SetupPlaneStats.PlaneType.bomber;
        pw.hasBombWeapon = type != SetupPlaneStats.PlaneType.fighter;
        pw.isBigBomber = type == SetupPlaneStats.PlaneType.bomber;
        pw.heatingSpeed = 30f;
        pw.coolingSpeed = 20f;
        pw.maxHeat = 100f;
        pw.heatScreen = Prefabs.Hidden("heatScreen", pn.planeUI);
        // PlaneWeapons, not PlaneNetwork, is what the plane's view observes.
        root.GetComponent<PhotonView>().ObservedComponents.Add(pw);
        Fill(root, pn.vehicleHealth, pn.planeUI);
        // machineWeapon and bombWeapon are first touched after Fill. The two fire points sit 1
        // unit to each side and 2 units ahead.
        pw.machineWeapon.fireRate = 0.1f;
        pw.machineWeapon.leftFirePoint.localPosition = new Vector3(-1, 0, 2);
        pw.machineWeapon.rightFirePoint.localPosition = new Vector3(1, 0, 2);
        pw.machineWeapon.shootSFXS = new List<AudioClip> { new AudioClip { name = "shot" } };
        pw.machineWeapon.bullets = new List<BulletFX>();
        // Creates three pooled tracers, bullet1 to bullet3, which stay hidden until
        // BulletFX.FireBullet shows one.
        for (int i = 0; i < 3; i++)
        {
            pw.machineWeapon.bullets.Add(Prefabs.Hidden("bullet" + (i + 1), root).AddComponent<BulletFX>());
        }
        pw.bombWeapon.bomb = Prefabs.bomb;
        // Bombs appear 2.9 units below the root, below the 1-radius body sphere.
        pw.bombWeapon.bombSpawnPoint.localPosition = new Vector3(0, -2.9f, 0);
        pw.bombWeapon.bombReleaseMetalSFXS = new List<AudioClip> { new AudioClip { name = "release" } };
        pn.spawnPoint.localPosition = new Vector3(0, -3, -2);
        Prefabs.NestFields(pn.planeUI, pw, "heatFiller", "icon_Fire", "img_hitCrosshair");
        Prefabs.NestFields(pn.vehicleHealth.worldHealthUI, pn, "rankImage");
        // Switched off only after NestFields has assigned it, so the hit crosshair starts hidden.
        pw.img_hitCrosshair.enabled = false;
        return root;
    }

    /// <summary>What tanks, turrets and planes share: the health, its bars and the repair.</summary>
    static VehicleHealth Vehicle(GameObject root, VehicleHealth.VehicleType type, string hudName, GameObject ui, out RepairingSystem rs)
    {
        VehicleHealth vh = root.GetComponent<VehicleHealth>();
        vh.vehicleType = type;
        vh.ScoreHud_Name = hudName;
        vh.ScoreHud_ExplodePoint = 300;
        // Red serves both as the red team colour and as the low-health colour.
        vh.redColor = vh.lowHealthColor = Color.red;
        vh.blueColor = Color.blue;
        vh.normalHealthColor = Color.green;
        vh.destroyFX = Prefabs.explosion;
        vh.worldHealthUI = Prefabs.Hidden("worldHealthUI", root);
        vh.damagedParticles = new List<ParticleSystem> { Obj("smoke", root.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
        // The repair system goes on the given driver UI rather than on the root. It is handed back
        // through rs so the caller can share it; Plane also gives it to PlaneWeapons.
        rs = ui.AddComponent<RepairingSystem>();
        rs.repairColor = Color.green;
        rs.standartColor = Color.white;
        // Two clips, named repairing and then repaired, in that order.
        rs.repairClips = new List<AudioClip> { new AudioClip { name = "repairing" }, new AudioClip { name = "repaired" } };
        return vh;
    }

    /// <summary>Fills the vehicle's empty fields and puts its bars on the screens they belong to.</summary>
    static void Fill(GameObject root, VehicleHealth vh, GameObject ui)
    {
        Build.Fill(root);
        // The driver's screen gets the health text, own bar and direction marker, while
        // worldHealthUI gets the name and the bar seen by others.
        Prefabs.NestFields(ui, vh, "txt_Health", "myHealthBar", "direction", "img_direction");
        Prefabs.NestFields(vh.worldHealthUI, vh, "txt_PlayerName", "othersHealthBar");
        // The direction image starts hidden.
        vh.img_direction.enabled = false;
    }

    static void Trigger(GameObject go, float radius)
    {
        // A trigger sphere reports overlaps without blocking movement.
        SphereCollider trigger = go.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = radius;
    }
}
