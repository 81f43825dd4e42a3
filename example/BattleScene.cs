/*
 * Builds the battle scene in one pass: it creates the World object, which carries a PhotonView
 * with view id 1 and the game managers, sets some manager fields by hand, then runs Build.Fill so
 * every field still empty gets a placeholder. It then moves those placeholders under the screens
 * they belong to and hides the screens that start closed. Fields are reached both directly and by
 * name through MenuScene.SetField and MenuScene.Get, so a renamed field fails only when the scene
 * loads. The teams, vehicles, flag and ground are root objects spread along the x axis, red at
 * negative x and blue at positive x.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 2, the battle: the World object (PhotonView 1 and the managers), the two teams with their
/// spawn points, two tanks, a turret, a conquest flag and the ground.
/// </summary>
static class BattleScene
{
    public static void Build()
    {
        GameObject world = global::Build.Obj("World", null, typeof(PhotonView), typeof(WorldManager), typeof(ScoreManager), typeof(LevelingManager),
            typeof(ScoreHudManager), typeof(AchievementsManager), typeof(AdManager), typeof(DeploymentManager), typeof(HitSoundEffects));
        // The view id is set by hand because World is built in code.
        world.GetComponent<PhotonView>().viewID = 1;
        WorldManager wm = world.GetComponent<WorldManager>();
        ScoreManager sm = world.GetComponent<ScoreManager>();
        ScoreHudManager shm = world.GetComponent<ScoreHudManager>();
        LevelingManager lm = world.GetComponent<LevelingManager>();
        // Adds the same seven ranks and 31 levels as the menu before Fill runs, so Fill finds the
        // lists non-null and keeps these entries.
        MenuScene.Levels(lm);

        // The first children, in the order the scripts find them: RepairingSystem plays child 3.
        sm.mainCam = global::Build.Obj("mainCamera", world.transform);
        sm.endingCam = global::Build.Obj("endingCamera", world.transform);
        GameObject notifyScreen = global::Build.Obj("notifyScreen", world.transform);
        // Creating the first four children in this order puts repairSound at index 3; adding a
        // child before it would shift that index.
        global::Build.Obj("repairSound", world.transform, typeof(AudioSource));
        // Private fields are set through reflection by exact field name; notifyScreen is kept
        // because its text is nested under it further down.
        MenuScene.SetField(sm, "s_notifyScreen", notifyScreen);
        MenuScene.SetField(wm, "s_currentCamera", sm.mainCam.transform);
        sm.leaderBoardPrefab = Prefabs.scoreRow;
        MenuScene.SetField(shm, "s_iconPrefab", Prefabs.killIcon);
        MenuScene.SetField(shm, "s_killColor", Color.white);
        MenuScene.SetField(wm, "s_vignetteBlack", new Color(0, 0, 0, 0.5f));
        MenuScene.SetField(wm, "s_vignetteRed", new Color(1, 0, 0, 0.5f));
        wm.redColor = Color.red;
        wm.blueColor = Color.blue;
        // Each entry reads as name, type, goal, points; for example Eye for an Eye needs a goal of
        // 5 and gives 100 points.
        world.GetComponent<AchievementsManager>().achievements = new List<AchievementsManager.Achievement>
        {
            Achievement("Eye for an Eye", AchievementsManager.Achievement.AchievementType.EyeForAnEye, 5, 100),
            Achievement("Doom Machine", AchievementsManager.Achievement.AchievementType.DoomMachine, 3, 150),
            Achievement("You Shall Not Pass", AchievementsManager.Achievement.AchievementType.YouShallNotPass, 3, 150),
            Achievement("Death from Above", AchievementsManager.Achievement.AchievementType.DeathFromAbove, 3, 150),
            Achievement("Headhunter", AchievementsManager.Achievement.AchievementType.Headhunter, 3, 200),
        };
        DeploymentManager dm = world.GetComponent<DeploymentManager>();
        // Each team root gets three spawn children, so red spawns sit around x = -50 and blue
        // spawns around x = 50.
        dm.redTeam = Team("Red Force", new Vector3(-50, 0, 0));
        dm.blueTeam = Team("Blue Force", new Vector3(50, 0, 0));
        dm.planeSpawnHeight = 3f;
        // Red soldiers spawn by the light tank, leave it by the turret, and stand on the flag.
        Vehicles.Tank("lightTank", SetupTankStats.TankType.light, new Vector3(-46, 0, 0), 10);
        // The heavy tank mirrors the light tank on the blue side, at x = 46 next to the blue team
        // at 50.
        Vehicles.Tank("heavyTank", SetupTankStats.TankType.heavy, new Vector3(46, 0, 0), 12);
        Vehicles.Turret("turret", new Vector3(-36, 0, 3), 20);
        // A trigger sphere of radius 5 centred at x = -54 covers x from -59 to -49, which includes
        // the red team root at -50.
        GameObject flag = global::Build.Obj("flag", null, new Vector3(-54, 0, 0), typeof(SphereCollider), typeof(ConquestFlag));
        flag.GetComponent<SphereCollider>().isTrigger = true;
        flag.GetComponent<SphereCollider>().radius = 5f;
        // A sphere of radius 1000 centred at y = -1000 has its top at y = 0, the height where the
        // teams and vehicles stand.
        global::Build.Obj("Ground", null, new Vector3(0, -1000, 0), typeof(SphereCollider)).GetComponent<SphereCollider>().radius = 1000f;
        // Runs after the hand-set fields so that Fill leaves them in place; the placeholders it
        // creates start as children of World and are moved below.
        global::Build.Fill(world);
        // Replaces whatever Fill left in this field with two named clips.
        MenuScene.SetField(world.GetComponent<HitSoundEffects>(), "s_metalHitClips", new List<AudioClip> { new AudioClip { name = "metal1" }, new AudioClip { name = "metal2" } });

        // The screens, as they are laid out and shown at the start.
        GameObject topBar = global::Build.Obj("topBar", world.transform);
        // Nest reparents with worldPositionStays false, so each placeholder keeps its local
        // position under its new parent.
        global::Build.Nest(topBar, sm.txt_Timer, sm.txt_redTeamPoint, sm.txt_blueTeamPoint, sm.redBG, sm.blueBG, MenuScene.Get<Text>(shm, "s_txt_MenuWarsupply"),
            lm.txt_MenuRank, lm.img_MenuRank, lm.txt_MenuLevel);
        global::Build.Nest(lm.levelScreen, lm.img_fx_rank, lm.txt_fx_level);
        GameObject deploymentMain = MenuScene.Get<GameObject>(sm, "s_deploymentMainScreen");
        GameObject scoreboard = MenuScene.Get<GameObject>(sm, "s_scoreboardScreen");
        global::Build.Nest(scoreboard, sm.redList, sm.blueList);
        // The deployment main screen holds the deployment, scoreboard and options screens; the
        // scoreboard in turn holds the red and blue lists.
        global::Build.Nest(deploymentMain, MenuScene.Get<GameObject>(sm, "s_deploymentScreen"), scoreboard, MenuScene.Get<GameObject>(sm, "s_optionsScreen"));
        GameObject generalButtons = MenuScene.Get<GameObject>(sm, "s_generalButtonsScreen");
        GameObject btn_suicide = MenuScene.Get<GameObject>(wm, "s_btn_suicide");
        global::Build.Nest(generalButtons, btn_suicide);
        global::Build.Nest(notifyScreen, wm.txt_notification);
        global::Build.Nest(sm.endScreen, sm.txt_resultTopText, sm.txt_resultPoints, sm.txt_RedFlagCapture, sm.txt_BlueFlagCapture, sm.img_resultCurrentRank,
            sm.img_resultTargetRank, sm.txt_resultRankName, sm.txt_resultExperience, sm.txt_resultTargetRank, sm.rt_experienceBar, sm.txt_resultKills,
            sm.txt_resultRewards, sm.txt_resultNewRound, sm.btn_doubleReward);
        GameObject hudScreen = MenuScene.Get<GameObject>(shm, "s_hudScreen");
        // The names must match the declared fields exactly, spelling included: GetField returns
        // null for an unknown name, and the call then throws.
        foreach (string field in new[] { "s_txt_warSupply", "s_txt_killedPlayer", "s_txt_enemyHit", "s_txt_vehicleHit", "s_txt_overKill", "s_txt_quadrupleKill",
            "s_txt_tripleKill", "s_txt_doubeKill", "s_txt_capturing", "s_txt_achivement", "s_txt_headShotBonus" })
        {
            global::Build.Nest(hudScreen, MenuScene.Get<Text>(shm, field));
        }
        // Nest accepts components and GameObjects, so the container's transform can be passed as
        // it is.
        global::Build.Nest(hudScreen, MenuScene.Get<ScrollRect>(shm, "s_sv_killIcons"), MenuScene.Get<GameObject>(shm, "s_cont_killIcons").transform);
        // allUI lists only these four screen roots.
        sm.allUI = new List<GameObject> { topBar, generalButtons, notifyScreen, hudScreen };
        // topBar, generalButtons and notifyScreen are left visible; the deployment, end, HUD and
        // level screens and the ending camera start hidden.
        MenuScene.Hide(deploymentMain, scoreboard, MenuScene.Get<GameObject>(sm, "s_optionsScreen"), btn_suicide, sm.endingCam, sm.endScreen, sm.img_resultTargetRank.gameObject, hudScreen, lm.levelScreen);
    }

    static AchievementsManager.Achievement Achievement(string name, AchievementsManager.Achievement.AchievementType type, int goal, int points)
    {
        return new AchievementsManager.Achievement { name = name, type = type, goal = goal, points = points };
    }

    /// <summary>
    /// Spawns sit at local z = i * 2 - 2, which gives -2, 0 and 2 for spawn1 to spawn3, around the
    /// team root.
    /// </summary>
    static Transform Team(string name, Vector3 position)
    {
        Transform team = global::Build.Obj(name, null, position).transform;
        for (int i = 0; i < 3; i++)
        {
            global::Build.Obj("spawn" + (i + 1), team, new Vector3(0, 0, i * 2 - 2));
        }
        return team;
    }
}
