/*
 * Sets a plane's level-based stats and syncs them to every client. The owner calls SetupMyPlane,
 * which reads the saved level for its plane type, scales base values from GameSettings and
 * broadcasts SetupPlane to all clients. If no level is saved, it sends level 0 with the base
 * values. SetupPlane writes the values into PlaneWeapons, FlightSystem and VehicleHealth. When a
 * player joins, the master client sends the plane's current values and health to that player only.
 */
using AirStrikeKit;
using UnityEngine;

public class SetupPlaneStats : MonoBehaviour
{
    public PlaneWeapons planeWeapons;
    public FlightSystem flightSystem;
    public VehicleHealth planeHealth;
    public PhotonView photonView;
    public int currentLevel;

    public PlaneType planeType;

    public enum PlaneType
    {
        fighter,
        fighterbomber,
        bomber
    }

    private void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // Skipped for planes whose health is 0 or below. Current health is sent as an argument and
        // again through SyncHealth.
        if (PhotonNetwork.isMasterClient && planeHealth.currentHealth > 0)
        {
            photonView.RPC("SetupPlane", newPlayer, currentLevel, planeWeapons.mg_damage, planeWeapons.bomb_damage, flightSystem.SpeedMax,
                planeHealth.health, planeHealth.currentHealth, flightSystem.RotationSpeed, planeWeapons.bombWeapon.fireRate);

            photonView.RPC("SyncHealth", newPlayer, planeHealth.currentHealth);
        }
    }

    public void SetupMyPlane()
    {
        // Called before any saved level is read.
        GameSettings.SetKeys();

        if (planeType == PlaneType.fighter)
        {
            if (EncryptedPlayerPrefs.HasKey("fighterLevel"))
            {
                int level = EncryptedPlayerPrefs.GetInt("fighterLevel");
                // At level 3, a fighter gets machine-gun damage base+6, speed base+12, health
                // base+60 and rotation base+9. Bomb damage and cooldown are sent as 0.
                int damage = GameSettings.plane_mg_damage + (level * 2);
                int bombDamage = 0;
                float fireRate = 0;
                float movespeed = GameSettings.plane_fighter_movespeed + (level * 4f);
                int health = GameSettings.plane_fighter_health + (level * 20);
                float rotateSpeed = GameSettings.plane_fighter_rotateSpeed + (level * 3);

                // Health is passed twice, as maximum and as current, so the plane starts at full
                // health.
                photonView.RPC("SetupPlane", PhotonTargets.All, level, damage, bombDamage, movespeed,
                health, health, rotateSpeed, fireRate);
            }
            else
            {
                photonView.RPC("SetupPlane", PhotonTargets.All, 0, GameSettings.plane_mg_damage, 0, GameSettings.plane_fighter_movespeed,
                GameSettings.plane_fighter_health, GameSettings.plane_fighter_health, GameSettings.plane_fighter_rotateSpeed, 0f);
            }
        }
        else if (planeType == PlaneType.fighterbomber)
        {
            if (EncryptedPlayerPrefs.HasKey("fighterBomberLevel"))
            {
                int level = EncryptedPlayerPrefs.GetInt("fighterBomberLevel");
                int damage = GameSettings.plane_mg_damage + (level * 3);
                int bombDamage = GameSettings.plane_bomb_damage + (level * 10);
                // The bomb cooldown drops 0.2 s per level; at level 5 it is one second shorter
                // than base.
                float fireRate = GameSettings.plane_fighterbomber_bomb_cooldown - (level * 0.2f);

                float movespeed = GameSettings.plane_fighterbomber_movespeed + (level * 3f);
                int health = GameSettings.plane_fighterbomber_health + (level * 20);
                float rotateSpeed = GameSettings.plane_fighterbomber_rotateSpeed + (level * 2);

                photonView.RPC("SetupPlane", PhotonTargets.All, level, damage, bombDamage, movespeed,
                health, health, rotateSpeed, fireRate);
            }
            else
            {
                photonView.RPC("SetupPlane", PhotonTargets.All, 0, GameSettings.plane_mg_damage, GameSettings.plane_bomb_damage, GameSettings.plane_fighterbomber_movespeed,
                 GameSettings.plane_fighterbomber_health, GameSettings.plane_fighterbomber_health, GameSettings.plane_fighterbomber_rotateSpeed, GameSettings.plane_fighterbomber_bomb_cooldown);
            }
        }
        else
        {
            if (EncryptedPlayerPrefs.HasKey("bomberLevel"))
            {
                int level = EncryptedPlayerPrefs.GetInt("bomberLevel");
                int damage = 0;
                int bombDamage = GameSettings.plane_bomb_damage + (level * 10);
                // Bombers lose 0.5 s of cooldown per level (2 s at level 4) and send 0 machine-gun
                // damage.
                float fireRate = GameSettings.plane_bomber_bomb_cooldown - (level * 0.5f);

                float movespeed = GameSettings.plane_bomber_movespeed + (level * 3f);
                int health = GameSettings.plane_bomber_health + (level * 20);
                float rotateSpeed = GameSettings.plane_bomber_rotateSpeed + (level * 2);

                photonView.RPC("SetupPlane", PhotonTargets.All, level, damage, bombDamage, movespeed,
                health, health, rotateSpeed, fireRate);
            }
            else
            {
                photonView.RPC("SetupPlane", PhotonTargets.All, 0, 0, GameSettings.plane_bomb_damage, GameSettings.plane_bomber_movespeed,
                GameSettings.plane_bomber_health, GameSettings.plane_bomber_health, GameSettings.plane_bomber_rotateSpeed, GameSettings.plane_bomber_bomb_cooldown);
            }
        }
    }

    [PunRPC]
    void SetupPlane(int _level, int _mgdamage, int _bombdamage, float _moveSpeed, int _health, int _currentHealth, float _rotateSpeed, float _bombCooldown)
    {
        currentLevel = _level;

        if (planeWeapons.hasBombWeapon && !planeWeapons.isBigBomber)
        {
            // Applies to planes with a bomb weapon that are not big bombers. _mgdamage / 2 is
            // integer division before RoundToInt, so odd values round down: 15 gives 7.
            planeWeapons.mg_damage = Mathf.RoundToInt(_mgdamage / 2);
        }
        else
        {
            planeWeapons.mg_damage = _mgdamage;
        }
        planeWeapons.bomb_damage = _bombdamage;

        // Current speed is set to the maximum as well.
        flightSystem.Speed = _moveSpeed;
        flightSystem.SpeedMax = _moveSpeed;

        planeHealth.health = _health;
        planeHealth.currentHealth = _currentHealth;
        flightSystem.RotationSpeed = _rotateSpeed;
        // Becomes the bomb interval that PlaneWeapons compares against its cooldown timer.
        planeWeapons.bombWeapon.fireRate = _bombCooldown;
    }
}
