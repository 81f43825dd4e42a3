/*
 * Builds the prefab objects once at startup. Engine.buildingAssets is on while they are built and
 * is reset in finally even if a build throws. Static fields hold the prefabs that scenes and
 * soldiers link to directly. Mine, Medipack, Ammopack and one prefab per soldier type and per
 * plane type are registered by name through Engine.RegisterPrefab. The order of the steps matters:
 * the explosion comes before the bomb, grenades and mine, which link to it; the grenades and the
 * registered Mine come before the soldiers, whose inventories take them. Each soldier is assembled
 * by hand, filled with Build.Fill, and then its placeholders are nested under its screens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoverShooter;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using static Build;

/// <summary>
/// The prefabs, built once as assets: what the scenes link to, and what PhotonNetwork.Instantiate
/// finds in Resources by name: the soldier classes, the planes, "Mine", "Medipack" and "Ammopack".
/// </summary>
static class Prefabs
{
    /// <summary>
    /// BattleScene hands this to the score HUD as its icon prefab.
    /// </summary>
    public static GameObject killIcon;
    /// <summary>
    /// BattleScene sets this as the leaderboard row prefab.
    /// </summary>
    public static GameObject scoreRow;
    /// <summary>
    /// Shared as explosionPrefab by the bomb, both grenades and the mine.
    /// </summary>
    public static GameObject explosion;
    /// <summary>
    /// Both grenade prefabs go into every soldier's inventory.
    /// </summary>
    public static GameObject grenade;
    public static GameObject antiTankGrenade;
    public static GameObject bomb;

    public static void Register()
    {
        Engine.buildingAssets = true;
        try
        {
            killIcon = Obj("killIcon", null, typeof(RectTransform), typeof(Image));
            scoreRow = Obj("scoreRow", null, typeof(RectTransform), typeof(LeaderboardPrefab));
            // myColor is set after Fill; as a value type it is one Fill leaves unchanged.
            Fill(scoreRow);
            scoreRow.GetComponent<LeaderboardPrefab>().myColor = Color.yellow;
            explosion = Obj("explosion", null, typeof(ParticleSystem));
            bomb = Obj("bomb", null, typeof(Rigidbody), typeof(SphereCollider), typeof(PlaneBomb));
            bomb.GetComponent<SphereCollider>().radius = 0.3f;
            bomb.GetComponent<PlaneBomb>().explosionPrefab = explosion;
            grenade = Grenade("grenade");
            antiTankGrenade = Grenade("antiTankGrenade");
            Engine.RegisterPrefab("Mine", Mine());
            Engine.RegisterPrefab("Medipack", Pack("Medipack", typeof(MedipackBase), "MedipackEffect"));
            Engine.RegisterPrefab("Ammopack", Pack("Ammopack", typeof(AmmopackBase), "AmmopackEffect"));
            // One prefab per SoldierType value, registered under the value's name.
            foreach (SetupSoldierStats.SoldierType type in Enum.GetValues(typeof(SetupSoldierStats.SoldierType)))
            {
                Engine.RegisterPrefab(type.ToString(), Soldier(type));
            }
            foreach (SetupPlaneStats.PlaneType type in Enum.GetValues(typeof(SetupPlaneStats.PlaneType)))
            {
                // Plane prefabs come from Vehicles.Plane, one per PlaneType value, named the same
                // way.
                Engine.RegisterPrefab(type.ToString(), Vehicles.Plane(type));
            }
        }
        finally
        {
            Engine.buildingAssets = false;
        }
    }

    static GameObject Grenade(string name)
    {
        GameObject go = Obj(name, null, typeof(Rigidbody), typeof(SphereCollider), typeof(GrenadeBase));
        go.GetComponent<SphereCollider>().radius = 0.1f;
        go.GetComponent<GrenadeBase>().explosionPrefab = explosion;
        return go;
    }

    static GameObject Mine()
    {
        GameObject go = Obj("Mine", null, typeof(PhotonView), typeof(PhotonTransformView), typeof(Rigidbody), typeof(SphereCollider), typeof(MineBase));
        // Kinematic, so the prefab does not fall under physics.
        go.GetComponent<Rigidbody>().isKinematic = true;
        go.GetComponent<SphereCollider>().radius = 0.2f;
        MineBase mine = go.GetComponent<MineBase>();
        // The mine component starts disabled in the prefab.
        mine.enabled = false;
        mine.explosionPrefab = explosion;
        Fill(go);
        return go;
    }

    /// <summary>A medipack or ammopack: its zone is a trigger that its RPC switches on.</summary>
    static GameObject Pack(string name, Type type, string zoneTag)
    {
        // The pack type passed in is added as a component, so Of can find it again below.
        GameObject go = Obj(name, null, typeof(PhotonView), typeof(Rigidbody), typeof(SphereCollider), type);
        go.GetComponent<Rigidbody>().isKinematic = true;
        go.GetComponent<SphereCollider>().radius = 0.2f;
        GameObject zone = Obj("zone", go.transform, typeof(SphereCollider));
        zone.tag = zoneTag;
        zone.GetComponent<SphereCollider>().isTrigger = true;
        zone.GetComponent<SphereCollider>().radius = 3f;
        // The zone starts inactive with a trigger of radius 3 and the given tag.
        zone.SetActive(false);
        MonoBehaviour pack = (MonoBehaviour)Of(go, type);
        pack.enabled = false;
        // The fields rigid and zone are looked up by name on the concrete pack type.
        MenuScene.SetField(pack, "rigid", go.GetComponent<Rigidbody>());
        MenuScene.SetField(pack, "zone", zone);
        Fill(go);
        return go;
    }

    /// <summary>
    /// itemNames and itemTypes are parallel: the same index names a button and gives its consumable
    /// type.
    /// </summary>
    static readonly string[] itemNames = { "grenade", "bandage", "mine", "antiTankGrenade", "medipack", "ammopack" };
    static readonly PlayerInventory.SoldierConsumable.ConsumableType[] itemTypes =
    {
        PlayerInventory.SoldierConsumable.ConsumableType.Grenade, PlayerInventory.SoldierConsumable.ConsumableType.Bandage,
        PlayerInventory.SoldierConsumable.ConsumableType.Mine, PlayerInventory.SoldierConsumable.ConsumableType.AntiTankGrenade,
        PlayerInventory.SoldierConsumable.ConsumableType.Medipack, PlayerInventory.SoldierConsumable.ConsumableType.Ammopack
    };

    static GameObject Soldier(SetupSoldierStats.SoldierType type)
    {
        bool isSniper = type == SetupSoldierStats.SoldierType.sniper;
        GameObject root = Obj(type.ToString(), null, typeof(PhotonView), typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator),
            typeof(CharacterMotor), typeof(ThirdPersonController), typeof(ThirdPersonInput), typeof(CharacterInventory), typeof(IKHandler),
            typeof(GunNetworking), typeof(PlayerHealth), typeof(PlayerInventory), typeof(PlayerWeapons), typeof(PlayerTriggerManager),
            typeof(SetupSoldierStats), typeof(CharacterCustimization), typeof(PlayerVehicleManager), typeof(PlayerNetwork), typeof(ConquestSoldier));
        Transform t = root.transform;
        PlayerHealth ph = root.GetComponent<PlayerHealth>();
        PlayerInventory inv = root.GetComponent<PlayerInventory>();
        PlayerWeapons pw = root.GetComponent<PlayerWeapons>();
        PlayerVehicleManager pvm = root.GetComponent<PlayerVehicleManager>();
        CharacterCustimization cc = root.GetComponent<CharacterCustimization>();
        root.GetComponent<SetupSoldierStats>().soldierType = type;
        ph.redColor = Color.red;
        ph.blueColor = Color.blue;

        // The body: hit boxes and the props the level and the dice choose.
        GameObject body = Obj("body", t);
        // Damage multipliers are 3 for the head, 1 for the chest and 0.5 for the legs, at heights
        // 1.6, 1.1 and 0.5.
        ph.hitBoxes = new List<GameObject> { HitBox(body, "head", 3f, 1.6f, ph), HitBox(body, "chest", 1f, 1.1f, ph), HitBox(body, "legs", 0.5f, 0.5f, ph) };
        // HitBox tags it "HitBox" and gives it radius 0.3; both are then replaced for the bomb hit
        // box.
        ph.bombHitBox = HitBox(body, "bombHitBox", 1f, 1f, ph);
        ph.bombHitBox.tag = "BombHitbox";
        ph.bombHitBox.GetComponent<SphereCollider>().radius = 0.8f;
        // The cigar, beards, vest and medals start hidden, while both helmets stay active.
        MenuScene.SetField(cc, "puro", Hidden("puro", body));
        MenuScene.SetField(cc, "beards", new List<GameObject> { Hidden("beard1", body), Hidden("beard2", body), Hidden("beard3", body) });
        MenuScene.SetField(cc, "helmets", new List<GameObject> { Obj("helmet1", body.transform), Obj("helmet2", body.transform) });
        MenuScene.SetField(cc, "level4cloths", new List<GameObject> { Hidden("vest", body) });
        MenuScene.SetField(cc, "level6cloths", new List<GameObject> { Hidden("medals", body) });
        pvm.body = body;

        // The weapons: primary and secondary.
        pw.isSniper = isSniper;
        // Slot 0 holds the rifle, or the sniper rifle for a sniper, and slot 1 the pistol.
        pw.weapons = new List<global::Weapon> { WeaponOf(0, isSniper ? "sniperRifle" : "rifle", isSniper ? WeaponType.Sniper : WeaponType.Rifle, t), WeaponOf(1, "pistol", WeaponType.Pistol, t) };
        pw.selectedPrimaryWeapon = pw.weapons[0];
        // The pistol starts as the current weapon.
        pw.selectedSecondaryWeapon = pw.currentWeapon = pw.weapons[1];
        // CharacterInventory gets the same two main weapon objects, in the same order.
        root.GetComponent<CharacterInventory>().Weapons = new[] { new WeaponDescription { RightItem = pw.weapons[0].mainWeapon }, new WeaponDescription { RightItem = pw.weapons[1].mainWeapon } };
        root.GetComponent<GunNetworking>().guns = new List<GameObject> { pw.weapons[0].mainWeapon, pw.weapons[1].mainWeapon };

        // Cameras and screens.
        ph.playerCam = Obj("playerCam", t, new Vector3(0, 2, -4), typeof(ThirdPersonCamera));
        inv._tpsCamera = ph.playerCam.GetComponent<ThirdPersonCamera>();
        // The soldier UI starts hidden and holds the health UI, consumable buttons and crosshair.
        GameObject soldierUI = Hidden("soldierUI", root);
        pvm.soldierUI = soldierUI;
        ph.myHealthUI = Obj("myHealthUI", soldierUI.transform);
        ph.worldHealthUI = Obj("worldHealthUI", t);
        pvm.controls = new List<Behaviour> { root.GetComponent<CharacterMotor>(), root.GetComponent<ThirdPersonController>(), root.GetComponent<ThirdPersonInput>(), pw, root.GetComponent<ConquestSoldier>(), root.GetComponent<PlayerTriggerManager>() };
        inv.anim = root.GetComponent<Animator>();
        inv.prefab_Grenade = grenade;
        inv.prefab_AntiTankGrenade = antiTankGrenade;
        // Mine is registered above, before any soldier is built.
        inv.prefab_Mine = (GameObject)Resources.Load("Mine");
        inv.consumables = new List<PlayerInventory.SoldierConsumable>();
        for (int i = 0; i < itemNames.Length; i++)
        {
            GameObject button = Obj("btn_" + itemNames[i], soldierUI.transform);
            inv.consumables.Add(new PlayerInventory.SoldierConsumable
            {
                name = itemNames[i], consumableType = itemTypes[i], canBuyable = true, button = button,
                img_cooldown = Obj("img_cooldown", button.transform, typeof(Image)).GetComponent<Image>(),
                txt_consumableCount = Obj("txt_count", button.transform, typeof(Text)).GetComponent<Text>()
            });
        }
        // Indexes 3, 4 and 5 are antiTankGrenade, medipack and ammopack in itemNames.
        inv.btn_AntiTank = inv.consumables[3].button;
        inv.btn_Medipack = inv.consumables[4].button;
        inv.btn_Ammopack = inv.consumables[5].button;
        ph.hurtClips = new List<AudioClip> { new AudioClip { name = "hurt1" }, new AudioClip { name = "hurt2" } };
        if (isSniper)
        {
            // Added only to snipers, before Fill, so Fill also fills its empty fields.
            SniperManager sm = root.AddComponent<SniperManager>();
            sm.scopeObjects = new List<GameObject> { Obj("crosshair", soldierUI.transform) };
            sm.sniperScreen = Hidden("sniperScreen", soldierUI);
        }
        // Fill creates placeholders for every field not set above, including the two throw points
        // used next.
        Fill(root);

        // These positions can only be set after Fill, which is what gives the throw points their
        // objects.
        inv.grenadeThrowPoint.localPosition = new Vector3(0, 1.5f, 0.5f);
        inv.mineThrowPoint.localPosition = new Vector3(0, 0, 1.5f);
        NestFields(ph.myHealthUI, ph, "txt_Health", "myHealthBar", "txt_Rating", "direction", "img_direction");
        NestFields(ph.worldHealthUI, ph, "txt_PlayerName", "othersHealthBar");
        NestFields(ph.worldHealthUI, pvm, "img_rank");
        PlayerTriggerManager ptm = root.GetComponent<PlayerTriggerManager>();
        NestFields(soldierUI, inv, "txt_warSupply", "img_hitCrosshair", "img_healingCircle", "img_hearth");
        NestFields(soldierUI, ptm, "img_medipackHealing", "img_ammopackGetting");
        NestFields(soldierUI, pw, "btn_Shoot");
        NestFields(soldierUI, pvm, "btn_enterVehicle");
        // Only the Image components are disabled; their objects stay active.
        foreach (Image image in new[] { ptm.img_medipackHealing, ptm.img_ammopackGetting, inv.img_hitCrosshair, inv.img_healingCircle, inv.img_hearth, ph.img_direction })
        {
            image.enabled = false;
        }
        MenuScene.Hide(pw.btn_Shoot, pvm.parachute, pvm.btn_enterVehicle);
        GameObject deathCam = Hidden("deathCam", root);
        // The death camera object is created hidden, with a SmoothFollow.
        ph.deathCam = deathCam.AddComponent<SmoothFollow>();
        return root;
    }

    static GameObject HitBox(GameObject body, string name, float multiplier, float height, PlayerHealth ph)
    {
        GameObject go = Obj(name, body.transform, new Vector3(0, height, 0), typeof(SphereCollider), typeof(SoldierHitBox));
        go.tag = "HitBox";
        go.GetComponent<SphereCollider>().radius = 0.3f;
        SoldierHitBox hitBox = go.GetComponent<SoldierHitBox>();
        hitBox.ph = ph;
        hitBox.damageMultiplier = multiplier;
        return go;
    }

    /// <summary>
    /// Each gun holds 30 bullets. The fake, IK and holster copies are siblings under the soldier
    /// root, while the IK hand points are children of the main weapon.
    /// </summary>
    static global::Weapon WeaponOf(int id, string name, WeaponType type, Transform parent)
    {
        GameObject main = Obj(name, parent, typeof(Gun));
        Gun gun = main.GetComponent<Gun>();
        gun.Type = type;
        gun.MaxBullet = 30;
        gun.BulletInventory = 30;
        return new global::Weapon
        {
            id = id, _name = name, mainWeapon = main, fakeWeapon = Obj(name + "Fake", parent), ikWeapon = Obj(name + "IK", parent),
            holsterWeapon = Hidden(name + "Holster", parent.gameObject),
            ikRightHand = Obj("rightHand", main.transform).transform, ikLeftHand = Obj("leftHand", main.transform).transform
        };
    }

    /// <summary>
    /// Returns a new child that is already inactive.
    /// </summary>
    public static GameObject Hidden(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent.transform);
        go.SetActive(false);
        return go;
    }

    /// <summary>Puts the placeholders of the given fields under a screen.</summary>
    public static void NestFields(GameObject screen, object component, params string[] fields)
    {
        // Each field is read as a UnityEngine.Object; Nest then expects each one to be a
        // GameObject or a Component.
        Nest(screen, fields.Select(field => MenuScene.Get<UnityEngine.Object>(component, field)).ToArray());
    }
}
