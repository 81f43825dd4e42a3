/*
 * Builds the menu scene. It creates the Menu and Armory objects, sets a few fields by hand, and
 * runs Build.Fill on both so placeholders exist. After that it places the camera views, nests the
 * placeholders under their screens, hides those that start closed, and adds the ten upgradable
 * units. Many fields are read back with Get after Fill, so the steps must stay in this order:
 * before Fill those fields may still be null. Levels, Hide, Get and SetField are public helpers
 * that BattleScene and Prefabs also use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0, the menu: "Menu" (MenuManager, MenuInterface, LevelingManager) and "Armory"
/// (UpgradeManager, UpgradeStatsManager, AdManager) with the ten upgradable units under the
/// armory tabs.
/// </summary>
static class MenuScene
{
    /// <summary>
    /// Seven names, in rank order; Levels makes one Rank from each.
    /// </summary>
    static readonly string[] rankNames = { "Private", "Corporal", "Sergeant", "Lieutenant", "Captain", "Major", "Colonel" };

    public static void Build()
    {
        GameObject menu = global::Build.Obj("Menu", null, typeof(MenuManager), typeof(MenuInterface), typeof(LevelingManager));
        MenuManager mm = menu.GetComponent<MenuManager>();
        MenuInterface mi = menu.GetComponent<MenuInterface>();
        LevelingManager lm = menu.GetComponent<LevelingManager>();
        Levels(lm);
        lm.isOnMenu = true;

        GameObject armory = global::Build.Obj("Armory", null, typeof(UpgradeManager), typeof(UpgradeStatsManager), typeof(AdManager));
        armory.GetComponent<AdManager>().isMenu = true;
        UpgradeManager um = armory.GetComponent<UpgradeManager>();
        UpgradeStatsManager usm = armory.GetComponent<UpgradeStatsManager>();
        usm.upgradeGreenColor = Color.green;
        usm.notEnoughWarSupplyColor = Color.red;
        usm.increaseColor = Color.green;
        usm.decreaseColor = Color.yellow;

        // MenuManager and MenuInterface share the main screen.
        mm.mainScreen = global::Build.Obj("mainScreen", menu.transform);
        // Set before Fill so that MenuManager and MenuInterface hold the same object; Fill skips
        // fields that are already set, so it makes no second screen.
        SetField(mi, "mainScreen", mm.mainScreen);
        // Fill is what creates every placeholder read further down, such as lm.levelScreen and the
        // camPos transforms.
        global::Build.Fill(menu);
        global::Build.Fill(armory);

        // The camera views of the armory tabs.
        SetField(mi, "cameraLerpSpeed", 5f);
        SetField(mi, "lerpTimer", 2f);
        // Place sets world positions on the transforms Fill created: the armory views step 5 units
        // along x, and myCamera starts at the menu view.
        Place(mi, "camPos_Menu", new Vector3(0, 1, -10));
        Place(mi, "camPos_Armory", new Vector3(5, 1, -5));
        Place(mi, "camPos_Tanks", new Vector3(10, 1, -5));
        Place(mi, "camPos_Planes", new Vector3(15, 5, -5));
        Place(mi, "camPos_Weapons", new Vector3(20, 1, -5));
        Place(mi, "camPos_Ammunition", new Vector3(25, 1, -5));
        Place(mi, "myCamera", new Vector3(0, 1, -10));

        // The screens, as they are laid out and shown at the start. The war supply stays on the
        // Armory object, so the main screen and the armory both show it.
        global::Build.Nest(mm.mainScreen, mm.if_playerName, mm.btn_OnlineBattle, mm.btn_Connect, lm.txt_MenuRank, lm.img_MenuRank, lm.txt_MenuLevel);
        global::Build.Nest(lm.levelScreen, lm.img_fx_rank, lm.txt_fx_level);
        global::Build.Nest(mm.euServerScreen, mm.txt_euPing, mm.txt_euPlayers);
        global::Build.Nest(mm.usServerScreen, mm.txt_usPing, mm.txt_usPlayers);
        global::Build.Nest(mm.asServerScreen, mm.txt_asPing, mm.txt_asPlayers);
        // The server screen holds the three region screens, and each region screen holds its own
        // ping and player texts.
        global::Build.Nest(mm.serverScreen, mm.euServerScreen, mm.usServerScreen, mm.asServerScreen);
        GameObject armoryScreen = Get<GameObject>(mi, "armoryScreen");
        // The tab order is soldier, tank, plane, weapon, ammunition; the units below use tabs[0]
        // to tabs[2] by this index.
        List<GameObject> tabs = new List<GameObject> { Get<GameObject>(mi, "tab_soldierScreen"), Get<GameObject>(mi, "tab_tankScreen"), Get<GameObject>(mi, "tab_planeScreen"), Get<GameObject>(mi, "tab_weaponScreen"), Get<GameObject>(mi, "tab_ammunitionScreen") };
        // Replaces the empty list that Fill gave armoryTabs with these five tabs.
        SetField(mi, "armoryTabs", tabs);
        global::Build.Nest(armoryScreen, tabs.ToArray());
        global::Build.Nest(armoryScreen, usm.soldierStatsScreen, usm.tankStatsScreen, usm.planeStatsScreen, usm.btn_Upgrade, usm.nextCostParent, usm.img_Upgrade, usm.txt_currentLevel, usm.txt_nextLevel, usm.txt_unitName);
        global::Build.Nest(usm.nextCostParent, usm.txt_upgradeCost);
        // Bars moves the current and next level bars of each stat under its stats screen.
        Bars(usm.planeStatsScreen, usm.plane_bombardment_damage, usm.plane_machinegun_damage, usm.plane_health, usm.plane_movespeed, usm.plane_cooldown);
        Bars(usm.tankStatsScreen, usm.tank_damage, usm.tank_health, usm.tank_movespeed, usm.tank_cooldown);
        Bars(usm.soldierStatsScreen, usm.soldier_damage, usm.soldier_health, usm.soldier_moveSpeed);
        // Both views and Menu sit at the origin, and Nest keeps local positions, so the positions
        // Place set above stay the same.
        GameObject views = global::Build.Obj("views", menu.transform);
        foreach (string view in new[] { "camPos_Menu", "camPos_Armory", "camPos_Tanks", "camPos_Planes", "camPos_Weapons", "camPos_Ammunition" })
        {
            global::Build.Nest(views, Get<Transform>(mi, view));
        }
        // The views parent is hidden too; its transforms still hold the camera positions.
        Hide(mm.connectingBG, mm.gettinServerListScreen, mm.serverScreen, mm.mainScreen, mm.loadingScreen, mm.euServerScreen, mm.usServerScreen, mm.asServerScreen,
            mm.btn_Connect, mm.btn_OnlineBattle, armoryScreen, lm.levelScreen, usm.soldierStatsScreen, usm.tankStatsScreen, usm.planeStatsScreen, usm.btn_Upgrade, usm.nextCostParent, views);
        Hide(tabs.ToArray());

        // The units, in the order act_SelectUnit takes them.
        um.upgradableUnits = new List<UpgradableUnit>
        {
            Unit(tabs[0], "Assault", "assaultLevel", UpgradableUnit.UnitType.soldier),
            Unit(tabs[0], "Medic", "medicLevel", UpgradableUnit.UnitType.soldier),
            Unit(tabs[0], "Heavy", "heavyLevel", UpgradableUnit.UnitType.soldier),
            Unit(tabs[0], "Sniper", "sniperLevel", UpgradableUnit.UnitType.soldier),
            Unit(tabs[1], "Light Tank", "lightTankLevel", UpgradableUnit.UnitType.tank),
            Unit(tabs[1], "Medium Tank", "mediumTankLevel", UpgradableUnit.UnitType.tank),
            Unit(tabs[1], "Heavy Tank", "heavyTankLevel", UpgradableUnit.UnitType.tank),
            Unit(tabs[2], "Fighter", "fighterLevel", UpgradableUnit.UnitType.plane),
            Unit(tabs[2], "Fighter Bomber", "fighterBomberLevel", UpgradableUnit.UnitType.plane),
            Unit(tabs[2], "Bomber", "bomberLevel", UpgradableUnit.UnitType.plane),
        };
    }

    /// <summary>Levels 0 to 30 and the seven ranks; LevelingManager works out the rest.</summary>
    public static void Levels(LevelingManager lm)
    {
        // Each rank gets a blank sprite named "rank " plus the rank name.
        foreach (string rank in rankNames)
        {
            lm.ranks.Add(new LevelingManager.Rank { name = rank, icon = new Sprite { name = "rank " + rank } });
        }
        // Each Level is left with default values.
        for (int i = 0; i <= 30; i++)
        {
            lm.levels.Add(new LevelingManager.Level());
        }
    }

    /// <summary>
    /// Six prices, one for each upgrade step from 0 to 5; step 0 costs nothing.
    /// </summary>
    static readonly int[] prices = { 0, 500, 1000, 1500, 2000, 3000 };

    /// <summary>
    /// Each unit is a child of its tab and holds its preference key and type. Fill runs on it
    /// before its models are hidden and its upgrade lists filled.
    /// </summary>
    static UpgradableUnit Unit(GameObject tab, string name, string key, UpgradableUnit.UnitType type)
    {
        GameObject go = global::Build.Obj(name, tab.transform, typeof(UpgradableUnit));
        UpgradableUnit unit = go.GetComponent<UpgradableUnit>();
        unit.nameEncryptPref = key;
        unit.unitType = type;
        global::Build.Fill(go);
        Hide(unit.axisModel, unit.alliedModel, unit.unitSelectedImage);
        for (int i = 0; i < 6; i++)
        {
            // For i = 3, step is 0.3: soldier damage 0.6, health 0.7, moveSpeed 0.65, tank
            // cooldown 0.5, price 1500.
            float step = i * 0.1f;
            // Every unit gets all three upgrade lists, whatever its type.
            unit.soldierUpgrades.Add(new UpgradableUnit.SoldierUpgrades { name = name, damage = 0.3f + step, health = 0.4f + step, moveSpeed = 0.5f + step / 2, upgradePrice = prices[i] });
            unit.tankUpgrades.Add(new UpgradableUnit.TankUpgrades { name = name, tank_damage = 0.3f + step, health = 0.4f + step, moveSpeed = 0.3f + step / 2, cooldown = 0.8f - step, upgradePrice = prices[i] });
            unit.planeUpgrades.Add(new UpgradableUnit.PlaneUpgrades { name = name, bombardment_damage = 0.3f + step, machinegun_damage = 0.3f + step, health = 0.4f + step, moveSpeed = 0.5f + step / 2, bombardment_cooldown = 0.8f - step, upgradePrice = prices[i] });
            // Six stars, star1 to star6, each created inactive.
            GameObject star = global::Build.Obj("star" + (i + 1), go.transform);
            star.SetActive(false);
            unit.upgradeStars.Add(star);
        }
        return unit;
    }

    /// <summary>
    /// Each UpgradeStat contributes two objects, currentLevel and nextLevel, to the screen.
    /// </summary>
    static void Bars(GameObject screen, params UpgradeStatsManager.UpgradeStat[] stats)
    {
        foreach (UpgradeStatsManager.UpgradeStat stat in stats)
        {
            global::Build.Nest(screen, stat.currentLevel, stat.nextLevel);
        }
    }

    public static void Hide(params GameObject[] objects)
    {
        foreach (GameObject go in objects)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Looks up an instance field, public or private, on the runtime type. An unknown name makes
    /// GetField return null and the call throw; a field of another type fails the cast to T.
    /// </summary>
    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// Same lookup as Get, but it writes the value, so the value must be assignable to the field's
    /// type.
    /// </summary>
    public static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Sets the world position of a Transform field found by name.
    /// </summary>
    static void Place(object target, string field, Vector3 position)
    {
        Get<Transform>(target, field).position = position;
    }
}
