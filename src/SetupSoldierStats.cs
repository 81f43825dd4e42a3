/*
 * Sets a soldier's level-based speed and health and syncs them across clients. The owner calls
 * SetupMySoldier, which reads the saved level for its class and adds 0.025 speed and 5 health per
 * level to the class base from GameSettings. It then broadcasts SetupSoldier to every client, or
 * sends level 0 and the base values if no level is saved. SetupSoldier applies the values,
 * refreshes the health text and switches clothing by level. The master client resends the state to
 * each player who joins later.
 */
using CoverShooter;
using UnityEngine;

public class SetupSoldierStats : MonoBehaviour
{
    public PlayerHealth soldierHealth;
    public CharacterMotor characterMotor;
    public PhotonView photonView;
    public int currentLevel;
    public CharacterCustimization characterCustimization;
    public SoldierType soldierType;

    public enum SoldierType
    {
        assault,
        medic,
        heavy,
        sniper
    }

    private void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // Skipped for soldiers whose health is 0 or below; SyncHealth follows with the current
        // health.
        if(PhotonNetwork.isMasterClient && soldierHealth.currentHealth > 0)
        {
            photonView.RPC("SetupSoldier", newPlayer, currentLevel, characterMotor.Speed, soldierHealth.health, soldierHealth.health);
            photonView.RPC("SyncHealth", newPlayer, soldierHealth.currentHealth);
        }
    }

    public void SetupMySoldier()
    {
        // Called before any saved level is read.
        GameSettings.SetKeys();

        if(soldierType == SoldierType.assault)
        {
            if (EncryptedPlayerPrefs.HasKey("assaultLevel"))
            {
                int level = EncryptedPlayerPrefs.GetInt("assaultLevel");
                // Level 4, for example, adds 0.1 to speed and 20 to health. Every class uses the
                // same steps on its own base.
                float movespeed = GameSettings.assault_movespeed + (level * 0.025f);
                int health = GameSettings.assault_health + (level * 5);
                // Health is passed twice, as maximum and as current, so the soldier starts at full
                // health.
                photonView.RPC("SetupSoldier", PhotonTargets.All, level, movespeed, health, health);
            }
            else
            {
                photonView.RPC("SetupSoldier", PhotonTargets.All, 0, GameSettings.assault_movespeed, GameSettings.assault_health, GameSettings.assault_health);
            }
        }
        else if (soldierType == SoldierType.medic)
        {
            if (EncryptedPlayerPrefs.HasKey("medicLevel"))
            {
                int level = EncryptedPlayerPrefs.GetInt("medicLevel");
                float movespeed = GameSettings.medic_movespeed + (level * 0.025f);
                int health = GameSettings.medic_health + (level * 5);
                photonView.RPC("SetupSoldier", PhotonTargets.All, level, movespeed, health, health);
            }
            else
            {
                photonView.RPC("SetupSoldier", PhotonTargets.All, 0, GameSettings.medic_movespeed, GameSettings.medic_health, GameSettings.medic_health);
            }
        }
        else if (soldierType == SoldierType.heavy)
        {
            if (EncryptedPlayerPrefs.HasKey("heavyLevel"))
            {
                int level = EncryptedPlayerPrefs.GetInt("heavyLevel");
                float movespeed = GameSettings.heavy_movespeed + (level * 0.025f);
                int health = GameSettings.heavy_health + (level * 5);
                photonView.RPC("SetupSoldier", PhotonTargets.All, level, movespeed, health, health);
            }
            else
            {
                photonView.RPC("SetupSoldier", PhotonTargets.All, 0, GameSettings.heavy_movespeed, GameSettings.heavy_health, GameSettings.heavy_health);
            }
        }
        else
        {
            if (EncryptedPlayerPrefs.HasKey("sniperLevel"))
            {
                int level = EncryptedPlayerPrefs.GetInt("sniperLevel");
                float movespeed = GameSettings.sniper_movespeed + (level * 0.025f);
                int health = GameSettings.sniper_health + (level * 5);
                photonView.RPC("SetupSoldier", PhotonTargets.All, level, movespeed, health, health);
            }
            else
            {
                photonView.RPC("SetupSoldier", PhotonTargets.All, 0, GameSettings.sniper_movespeed, GameSettings.sniper_health, GameSettings.sniper_health);
            }
        }
    }

    [PunRPC]
    void SetupSoldier(int _level, float _moveSpeed, int _health, int _currentHealth)
    {
        currentLevel = _level;
        soldierHealth.health = _health;
        soldierHealth.currentHealth = _currentHealth;
        characterMotor.Speed = _moveSpeed;
        // The same value goes to both Speed and MoveMultiplier.
        characterMotor.MoveMultiplier = _moveSpeed;
        // The health text shows the current value, not the maximum.
        soldierHealth.txt_Health.text = _currentHealth.ToString();

        // Because this runs inside the RPC, the level clothing appears on every client.
        characterCustimization.SetLevelCloths(_level);
    }
}
