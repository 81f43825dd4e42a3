/// <summary>
/// Tuning values shared by the scripts, typed as the RPC signatures need them, the game version
/// sent when connecting, and the keys of EncryptedPlayerPrefs.
/// </summary>
public static class GameSettings
{
    /// <summary>
    /// As a const, this value is compiled into every place that reads it.
    /// </summary>
    public const string GAME_VERSION = "1.0";

    /// <summary>
    /// Must run before any EncryptedPlayerPrefs call. The stored names and the AES key are both
    /// derived from these strings, so changing any of them leaves values saved under the old set
    /// unreadable.
    /// </summary>
    public static void SetKeys()
    {
        // StoredKey reads only the first two entries, while Secret joins all five with "|".
        EncryptedPlayerPrefs.keys = new string[] { "b7Kq2Wx9", "Tz4mPa8R", "n3Vd6Hs1", "Lq8Ye5Uc", "w2Gf7Jk4" };
    }

    // Round
    public static int roundTimer = 600;
    /// <summary>
    /// These fields are static and writable, so a change made at run time affects every reader.
    /// </summary>
    public static int roundWinPoint = 50;
    public static int winReward = 100;
    public static int lostReward = 50;

    // Score HUD
    public static int score_StandartSoldier = 100;
    /// <summary>
    /// A headshot kill scores 50 more than a standard one, 150 against 100, and the streak bonuses
    /// rise by 10 from double kill to over kill.
    /// </summary>
    public static int score_HeadshotSoldier = 150;
    public static int score_doubleKill = 20;
    public static int score_tripleKill = 30;
    public static int score_quadKill = 40;
    public static int score_overKill = 50;

    // Soldiers
    public static int assault_health = 100;
    public static float assault_movespeed = 1f;
    public static int medic_health = 100;
    public static float medic_movespeed = 1.05f;
    /// <summary>
    /// Heavy has the most health, 120, and the lowest move speed, 0.9; sniper has the least health,
    /// 90.
    /// </summary>
    public static int heavy_health = 120;
    public static float heavy_movespeed = 0.9f;
    public static int sniper_health = 90;
    public static float sniper_movespeed = 1f;

    // Items
    public static int grenade_damage = 80;
    public static float grenade_cooldown = 5f;
    /// <summary>
    /// The anti-tank grenade and the mine both deal 150, nearly twice the grenade's 80.
    /// </summary>
    public static int antiTank_damage = 150;
    public static float antiTank_cooldown = 8f;
    public static int mine_damage = 150;
    public static float mine_cooldown = 10f;
    public static float bandage_cooldown = 10f;
    public static int bandage_healingAmount = 30;
    public static float medipack_cooldown = 20f;
    public static int medipack_healingAmount = 10;
    public static float ammopack_cooldown = 20f;

    // Tanks
    public static int tank_light_damage = 40;
    public static float tank_light_speed = 40f;
    public static float tank_light_torque = 2500f;
    public static int tank_light_health = 600;
    public static float tank_light_fireRate = 3f;
    public static int tank_medium_damage = 60;
    public static float tank_medium_speed = 35f;
    public static float tank_medium_torque = 3000f;
    public static int tank_medium_health = 900;
    public static float tank_medium_fireRate = 4f;
    /// <summary>
    /// From light to heavy, each tank class adds 20 damage, 300 health, 500 torque and 1 fire rate,
    /// and loses 5 speed.
    /// </summary>
    public static int tank_heavy_damage = 80;
    public static float tank_heavy_speed = 30f;
    public static float tank_heavy_torque = 3500f;
    public static int tank_heavy_health = 1200;
    public static float tank_heavy_fireRate = 5f;

    // Planes
    public static int plane_mg_damage = 8;
    public static int plane_bomb_damage = 150;
    public static float plane_bullet_explode_range = 2f;
    public static float plane_fighter_movespeed = 80f;
    public static int plane_fighter_health = 300;
    public static float plane_fighter_rotateSpeed = 40f;
    public static float plane_fighterbomber_movespeed = 70f;
    public static int plane_fighterbomber_health = 400;
    public static float plane_fighterbomber_rotateSpeed = 35f;
    /// <summary>
    /// Only the fighterbomber and the bomber have bomb cooldowns, matching the types that
    /// Vehicles.Plane gives a bomb weapon.
    /// </summary>
    public static float plane_fighterbomber_bomb_cooldown = 6f;
    /// <summary>
    /// The bomber is the slowest and turns the slowest, but has the most health: 600, against 300
    /// and 400.
    /// </summary>
    public static float plane_bomber_movespeed = 60f;
    public static int plane_bomber_health = 600;
    public static float plane_bomber_rotateSpeed = 25f;
    public static float plane_bomber_bomb_cooldown = 10f;

    // Turrets
    public static int turret_health = 800;
}
