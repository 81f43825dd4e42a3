/*
 * Sets a tank's level-based gun, drive and health stats and syncs them to every client.
 * SetupMyTank reads the saved level for the tank type and scales GameSettings base values, with
 * per-level steps that grow from light to heavy. It broadcasts SetupTank to all clients, or sends
 * level 0 and base values if no level is saved. SetupTank writes into the gun controller, tank
 * controller and VehicleHealth, then shows the level props. The master client resends the current
 * values and health to each player who joins later.
 */
using UnityEngine;

public class SetupTankStats : MonoBehaviour
{
    public RTC_TankGunController tankGunController;
    public RTC_TankController tankController;
    public VehicleHealth tankHealth;
    public PhotonView photonView;
    public int currentLevel;

    public TankType tankType;

    public enum TankType
    {
        light,
        medium,
        heavy
    }

    /// <summary>
    /// Objects switched on from level 3 (level4props) and additionally at level 6 (level6props).
    /// </summary>
    [SerializeField] private System.Collections.Generic.List<GameObject> level4props;
    [SerializeField] private System.Collections.Generic.List<GameObject> level6props;

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // Skipped for tanks whose health is 0 or below; SyncHealth follows with the current
        // health.
        if (PhotonNetwork.isMasterClient && tankHealth.currentHealth > 0)
        {
            photonView.RPC("SetupTank", newPlayer, currentLevel, tankGunController.damage, tankController.maxSpeed, tankController.engineTorque,
                tankHealth.health, tankHealth.currentHealth, tankGunController.reloadTime);

            photonView.RPC("SyncHealth", newPlayer, tankHealth.currentHealth);
        }
    }

    public void SetupMyTank()
    {
        // Called before any saved level is read.
        GameSettings.SetKeys();
        
        if(tankType == TankType.light)
        {
            if (EncryptedPlayerPrefs.HasKey("lightTankLevel"))
            {
                int level = EncryptedPlayerPrefs.GetInt("lightTankLevel");
                // A level-2 light tank gets damage +6, speed +2, torque +260, health +26 and a
                // reload 0.26 s shorter.
                int damage = GameSettings.tank_light_damage + (level * 3);
                float movespeed = GameSettings.tank_light_speed + (level * 1f);
                float torque = GameSettings.tank_light_torque + (level * 130);
                int health = GameSettings.tank_light_health + (level * 13);
                float fireRate = GameSettings.tank_light_fireRate - (level * 0.13f);
                // Writes the computed speed and torque to the Unity console.
                print("ms" + movespeed);
                print("torque" + torque);

                // Health is passed twice, as maximum and as current, so the tank starts at full
                // health.
                photonView.RPC("SetupTank", PhotonTargets.All, level, damage, movespeed, torque,
                    health, health, fireRate);
            }
            else
            {
                photonView.RPC("SetupTank", PhotonTargets.All, 0, GameSettings.tank_light_damage, GameSettings.tank_light_speed, GameSettings.tank_light_torque,
                    GameSettings.tank_light_health, GameSettings.tank_light_health, GameSettings.tank_light_fireRate);
            }
        }
        else if(tankType == TankType.medium)
        {
            if (EncryptedPlayerPrefs.HasKey("mediumTankLevel"))
            {
                int level = EncryptedPlayerPrefs.GetInt("mediumTankLevel");
                // Medium tanks gain per level +4 damage, +1.1 speed, +150 torque and +15 health,
                // and reload 0.15 s faster.
                int damage = GameSettings.tank_medium_damage + (level * 4);
                float movespeed = GameSettings.tank_medium_speed + (level * 1.1f);
                float torque = GameSettings.tank_medium_torque + (level * 150);
                int health = GameSettings.tank_medium_health + (level * 15);
                float fireRate = GameSettings.tank_medium_fireRate - (level * 0.15f);

                photonView.RPC("SetupTank", PhotonTargets.All, level, damage, movespeed, torque,
                    health, health, fireRate);
            }
            else
            {
                photonView.RPC("SetupTank", PhotonTargets.All, 0, GameSettings.tank_medium_damage, GameSettings.tank_medium_speed, GameSettings.tank_medium_torque,
                    GameSettings.tank_medium_health, GameSettings.tank_medium_health, GameSettings.tank_medium_fireRate);
            }
        }
        else
        {
            if (EncryptedPlayerPrefs.HasKey("heavyTankLevel"))
            {
                int level = EncryptedPlayerPrefs.GetInt("heavyTankLevel");
                // Heavy tanks gain per level +5 damage, +1.2 speed, +200 torque and +20 health,
                // and reload 0.2 s faster.
                int damage = GameSettings.tank_heavy_damage + (level * 5);
                float movespeed = GameSettings.tank_heavy_speed + (level * 1.2f);
                float torque = GameSettings.tank_heavy_torque + (level * 200);
                int health = GameSettings.tank_heavy_health + (level * 20);
                float fireRate = GameSettings.tank_heavy_fireRate - (level * 0.2f);

                photonView.RPC("SetupTank", PhotonTargets.All, level, damage, movespeed, torque,
                    health, health, fireRate);
            }
            else
            {
                photonView.RPC("SetupTank", PhotonTargets.All, 0, GameSettings.tank_heavy_damage, GameSettings.tank_heavy_speed, GameSettings.tank_heavy_torque,
                    GameSettings.tank_heavy_health, GameSettings.tank_heavy_health, GameSettings.tank_heavy_fireRate);
            }
        }
    }

    [PunRPC]
    void SetupTank(int _level, int _damage, float _moveSpeed, float _torque, int _health, int _currentHealth, float _fireRate)
    {
        currentLevel = _level;
        tankGunController.damage = _damage;
        // Both the current and the maximum speed take the same value.
        tankController.speed = _moveSpeed;
        tankController.maxSpeed = _moveSpeed;
        tankController.engineTorque = _torque;
        tankHealth.health = _health;
        tankHealth.currentHealth = _currentHealth;
        // The fire-rate value is stored as the gun's reload time.
        tankGunController.reloadTime = _fireRate;
        SetLevelProps(_level);
    }

    void SetLevelProps(int level)
    {
        // Levels 3–5 show the level-4 props, and level 6 shows both sets. Levels 0–2 and anything
        // above 6 change nothing. Props are only switched on here, never off.
        if (level == 3 || level == 4 || level == 5)
        {
            foreach (GameObject _g in level4props)
            {
                _g.SetActive(true);
            }
        }
        else if (level == 6)
        {
            foreach (GameObject _g in level4props)
            {
                _g.SetActive(true);
            }

            foreach (GameObject _g in level6props)
            {
                _g.SetActive(true);
            }
        }
    }
}
