/*
 * Tracks a networked vehicle's health for tanks, planes and turrets, and drives its health bars,
 * damage particles, screen vignette and destruction. TakeDamage runs through RPC on every client
 * but is ignored while the vehicle is not in use. Each copy subtracts health, rescales the bars
 * and starts or stops the damage particles around half health. At zero health Explode runs once:
 * the shooter's owner gets the kill credit, and the vehicle's owner kills its driver through
 * PlayerHealth.TakeDamage, aims that driver's death camera and network-destroys the vehicle.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VehicleHealth : MonoBehaviour
{
    /// <summary>
    /// Set by SetHealthBar; exactly "Red Force" or any other value decides the bar colours and
    /// which team scores when this vehicle is destroyed.
    /// </summary>
    public string vehicleTeam = string.Empty;
    public PhotonView pv;

    public int health;
    public int currentHealth;

    public Color redColor;
    public Color blueColor;
    public Text txt_Health;

    public GameObject worldHealthUI;
    public Text txt_PlayerName;
    public RectTransform myHealthBar;
    public RectTransform othersHealthBar;


    /// <summary>
    /// Keeps Explode to a single run even if more hits arrive at zero health.
    /// </summary>
    bool isExploded;

    public enum VehicleType
    {
        Tank, Plane, Turret
    }


    public VehicleType vehicleType;
    public Color lowHealthColor;
    public Color normalHealthColor;

    /// <summary>
    /// Label and point value passed to the score HUD for damage to and destruction of this vehicle.
    /// </summary>
    public string ScoreHud_Name;
    public int ScoreHud_ExplodePoint;


    public TankNetwork tankNetwork;
    public PlaneNetwork planeNetwork;
    public TurretNetwork turretNetwork;

    /// <summary>
    /// Tracks whether the damage particles are playing, so they restart or stop only when health
    /// crosses half, not on every hit.
    /// </summary>
    bool isDamaged;

    public List<ParticleSystem> damagedParticles;

    public GameObject destroyFX;

    public RectTransform direction;
    public Image img_direction;
    public DOTweenAnimation imageTweener;

    /// <summary>
    /// Turrets take their maximum health from GameSettings and start full; tanks and planes keep
    /// the inspector values.
    /// </summary>
    void Start()
    {
        if (vehicleType == VehicleType.Turret)
        {
            health = GameSettings.turret_health;
            currentHealth = health;
        }

    }

    /// <summary>
    /// Sent to all clients when the team is set or a late joiner is synced. The owner sees its own
    /// number, with red colours below a quarter of health, and other clients get the world bar. The
    /// name label shows the current driver's nickname only while the vehicle is in use.
    /// </summary>
    [PunRPC]
    public void SetHealthBar(string name)
    {
        vehicleTeam = name;
        if (pv.isMine)
        {
            txt_Health.text = currentHealth.ToString();
            worldHealthUI.SetActive(false);
            // Example: health 300 gives hp25value 75, so 74 or less turns the bar and vignette
            // red.
            int hp25value = Mathf.RoundToInt(health * 0.25f);

            if (currentHealth < hp25value)
            {
                myHealthBar.GetComponent<Image>().color = lowHealthColor;
                WorldManager.img_vignette.color = WorldManager.vignetteRed;
            }
            else
            {
                myHealthBar.GetComponent<Image>().color = normalHealthColor;
                WorldManager.img_vignette.color = WorldManager.vignetteBlack;
            }

        }
        else
        {
            worldHealthUI.SetActive(true);
        }

        if (vehicleType == VehicleType.Tank)
        {
            if (tankNetwork.isUsing)
                txt_PlayerName.text = tankNetwork.currentDriver.playerNetwork.photonView.owner.NickName;
        }
        else if (vehicleType == VehicleType.Plane)
        {
            if (planeNetwork.isUsing)
                txt_PlayerName.text = planeNetwork.currentDriver.playerNetwork.photonView.owner.NickName;
        }
        else if (vehicleType == VehicleType.Turret)
        {
            if (turretNetwork.isUsing)
                txt_PlayerName.text = turretNetwork.currentDriver.playerNetwork.photonView.owner.NickName;
        }

        if (name == "Red Force")
        {
            othersHealthBar.GetComponent<Image>().color = redColor;
            txt_PlayerName.color = redColor;
        }
        else
        {
            othersHealthBar.GetComponent<Image>().color = blueColor;
            txt_PlayerName.color = blueColor;
        }
    }

    public void DisableHealthBar()
    {
        worldHealthUI.SetActive(false);
    }

    /// <summary>
    /// Hits on an unused tank, plane or turret return before anything changes, so health, bars and
    /// particles stay untouched.
    /// </summary>
    [PunRPC]
    public void TakeDamage(int amount, int viewID)
    {

        if (vehicleType == VehicleType.Tank)
        {
            if (!GetComponent<TankNetwork>().isUsing)
            {
                return;
            }
        }
        else if (vehicleType == VehicleType.Plane)
        {
            if (!GetComponent<PlaneNetwork>().isUsing)
            {
                return;
            }
        }
        else if (vehicleType == VehicleType.Turret)
        {
            if (!GetComponent<TurretNetwork>().isUsing)
            {
                return;
            }
        }

        
        currentHealth -= amount;

        Vector3 healthBarScale = myHealthBar.localScale;
        healthBarScale.x = (float)currentHealth / health;
        if (healthBarScale.x < 0) healthBarScale.x = 0f;
        myHealthBar.localScale = healthBarScale;
        othersHealthBar.localScale = healthBarScale;

        if (pv.isMine)
        {
            txt_Health.text = currentHealth.ToString();
        }


        // Example: health 300 gives thresholds 75 and 150; a drop from 160 to 140 starts the
        // particles once, and a later value of 150 or more stops them.
        int hp25value = Mathf.RoundToInt(health * 0.25f);
        int hp50value = Mathf.RoundToInt(health * 0.5f);

        if(currentHealth < hp50value)
        {
            if (!isDamaged)
            {
                isDamaged = true;
                foreach (ParticleSystem ps in damagedParticles)
                {
                    // Setting time to 0 rewinds each system so it plays from its start.
                    ps.time = 0;
                    ps.Play();
                }
            }
        }
        else
        {
            if (isDamaged)
            {
                isDamaged = false;
                foreach (ParticleSystem ps in damagedParticles)
                {
                    ps.time = 0;
                    ps.Stop();
                }
            }
        }


        if (pv.isMine)
        {
            // Below a quarter of health the owner's bar and vignette go red and no direction arrow
            // is shown; otherwise the arrow points at the shooter if that view still exists.
            if (currentHealth < hp25value)
            {
                myHealthBar.GetComponent<Image>().color = lowHealthColor;
                WorldManager.img_vignette.color = WorldManager.vignetteRed;

            }
            else
            {
                PhotonView attackerView = PhotonView.Find(viewID);
                if (attackerView)
                    StartCoroutine("HurtEffect", attackerView.transform);
                myHealthBar.GetComponent<Image>().color = normalHealthColor;
                WorldManager.img_vignette.color = WorldManager.vignetteBlack;
            }
        }

        // The shooter is resolved as in PlayerHealth.TakeDamage: an unknown view ID falls back to
        // view 1 and becomes 123456, which suppresses the damage HUD and kill credit below.
        PhotonView view;

        if(viewID == 123456)
        {
            view = PhotonView.Find(1);
        }
        else
        {
            if (PhotonView.Find(viewID))
            {
                view = PhotonView.Find(viewID);
            }
            else
            {
                
                
                view = PhotonView.Find(1);
                viewID = 123456;
            }
        }
            


        

        if(viewID != 123456 && view.owner.ID == PhotonNetwork.player.ID)
        {
            ScoreHudManager.HudResult("damage", ScoreHud_Name ,view.owner.NickName, amount, false, false);
        }

        if (currentHealth <= 0 && !isExploded)
        {
            isExploded = true;
            Explode(viewID,view);
        }
        
    }
    /// <summary>
    /// Every caller spawns the destruction effect, but only the owner removes the vehicle from the
    /// network.
    /// </summary>
    public void ExplodeExitPlane()
    {
        Instantiate(destroyFX, transform.position, Quaternion.Euler(new Vector3(-90, 0, 0)));
        if (pv.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Called once from TakeDamage. The client owning killerView awards the kill, notification,
    /// score HUD and team point as PlayerHealth does, every client spawns destroyFX, and only the
    /// vehicle's owner then kills the driver and removes the vehicle.
    /// </summary>
    void Explode(int killerID, PhotonView killerView)
    {
        if (killerID != 123456 && killerView.owner.ID == PhotonNetwork.player.ID)
        {
            
            PhotonNetwork.player.AddScore(1,"kills");
            print("myKills=" + PhotonNetwork.player.GetScore("kills"));

            WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddNotification", PhotonTargets.All, 1500, killerView.owner.NickName, vehicleTeam, pv.owner.NickName);
            ScoreHudManager.HudResult("damage", ScoreHud_Name, pv.owner.NickName, ScoreHud_ExplodePoint, false, true);
            
            if (vehicleTeam != "Red Force")
            {
                WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddPointRedTeam", PhotonTargets.All, 1);
            }
            else
            {
                WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddPointBlueTeam", PhotonTargets.All, 1);
            }

        }
        GameObject go = Instantiate(destroyFX, transform.position, Quaternion.Euler(new Vector3(-90, 0, 0)));
        if (pv.isMine)
        {
            ScoreHudManager.myVehicle = string.Empty;
            WorldManager.img_vignette.color = WorldManager.vignetteBlack;
            txt_Health.text = "0";
            ScoreManager.CloseScoreboard();
            // For an unknown killer this is view 1, from the fallback in TakeDamage.
            Transform killerTransform= killerView.transform;


            if (vehicleType == VehicleType.Tank)
            {
                PlayerHealth ph = GetComponent<TankNetwork>().currentDriver.GetComponent<PlayerHealth>();
                // The 100000-point hit is a local call, not an RPC, so the driver's PlayerHealth
                // runs its own death path on this client with the same killer ID.
                ph.TakeDamage(100000, killerID, false);
                ph.deathCam.target = killerTransform;
                

                WorldManager.currentCamera = ph.deathCam.transform;
                Vector3 tmpVec3 = killerTransform.position;
                tmpVec3.y += 7;
                ph.deathCam.transform.position = tmpVec3;
                ph.deathCam.gameObject.SetActive(true);
                
                // The vehicle's own camera is destroyed so the death camera takes over.
                Destroy(GetComponent<TankNetwork>().tankCamera);
            }
            else if (vehicleType == VehicleType.Plane)
            {
                PlayerHealth ph = GetComponent<PlaneNetwork>().currentDriver.GetComponent<PlayerHealth>();
                ph.TakeDamage(100000, killerID, false);
                // The plane's death camera follows the explosion effect instead of the killer,
                // though it still starts 7 units above the killer.
                ph.deathCam.target = go.transform;

                WorldManager.currentCamera = ph.deathCam.transform;
                Vector3 tmpVec3 = killerTransform.position;
                tmpVec3.y += 7;
                ph.deathCam.transform.position = tmpVec3;
                ph.deathCam.gameObject.SetActive(true);

                Destroy(GetComponent<PlaneNetwork>().planeCamera);
            }
            else if (vehicleType == VehicleType.Turret)
            {
                PlayerHealth ph = GetComponent<TurretNetwork>().currentDriver.GetComponent<PlayerHealth>();
                ph.TakeDamage(100000, killerID, false);
                ph.deathCam.target = killerTransform;


                WorldManager.currentCamera = ph.deathCam.transform;
                Vector3 tmpVec3 = killerTransform.position;
                tmpVec3.y += 7;
                ph.deathCam.transform.position = tmpVec3;
                ph.deathCam.gameObject.SetActive(true);

                Destroy(GetComponent<TurretNetwork>().turretCamera);
            }
            // The vehicle is network-destroyed last, after the driver and cameras have been
            // handled.
            PhotonNetwork.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Sets health to an absolute value and reapplies the bar scale, particle state and owner
    /// vignette, but does not explode the vehicle even at zero or below.
    /// </summary>
    [PunRPC]
    public void SyncHealth(int amount)
    {
        currentHealth = amount;

        Vector3 healthBarScale = myHealthBar.localScale;
        healthBarScale.x = (float)currentHealth / health;
        if (healthBarScale.x < 0) healthBarScale.x = 0f;
        myHealthBar.localScale = healthBarScale;
        othersHealthBar.localScale = healthBarScale;

        if (pv.isMine)
        {
            txt_Health.text = currentHealth.ToString();
        }


        int hp25value = Mathf.RoundToInt(health * 0.25f);
        int hp50value = Mathf.RoundToInt(health * 0.5f);

        if (currentHealth < hp50value)
        {
            if (!isDamaged)
            {
                isDamaged = true;
                foreach (ParticleSystem ps in damagedParticles)
                {
                    ps.time = 0;
                    ps.Play();
                }
            }

        }
        else
        {
            if (isDamaged)
            {
                isDamaged = false;
                foreach (ParticleSystem ps in damagedParticles)
                {
                    ps.time = 0;
                    ps.Stop();
                }
            }
        }



        if (pv.isMine)
        {
            if (currentHealth < hp25value)
            {
                WorldManager.img_vignette.color = WorldManager.vignetteRed;

            }
            else
            {
                WorldManager.img_vignette.color = WorldManager.vignetteBlack;

            }
        }
    }


    /// <summary>
    /// Runs on the master client while the vehicle is intact. An unused vehicle hides its world bar
    /// there and stops. A turret in use also sends its current health to the joiner, and any
    /// vehicle in use then re-broadcasts its team through WaitEndSync.
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (isExploded == false)
            {
                if (vehicleType == VehicleType.Tank)
                {
                    if (!GetComponent<TankNetwork>().isUsing)
                    {
                        worldHealthUI.SetActive(false);
                        return;
                    }
                }
                else if (vehicleType == VehicleType.Plane)
                {
                    if (!GetComponent<PlaneNetwork>().isUsing)
                    {
                        worldHealthUI.SetActive(false);
                        return;
                    }
                }
                else if (vehicleType == VehicleType.Turret)
                {
                    if (!GetComponent<TurretNetwork>().isUsing)
                    {
                        worldHealthUI.SetActive(false);
                        return;
                    }
                    pv.RPC("SyncHealth", newPlayer, currentHealth);
                }
                StartCoroutine("WaitEndSync");
            }
        }
    }

    /// <summary>
    /// After one second, sends the team to every client, not only the joiner, so all copies rerun
    /// SetHealthBar.
    /// </summary>
    IEnumerator WaitEndSync()
    {
        yield return new WaitForSeconds(1);
        pv.RPC("SetHealthBar", PhotonTargets.All, vehicleTeam);
    }

    /// <summary>
    /// Same arrow logic as PlayerHealth.HurtEffect but without a hurt sound; TakeDamage starts it
    /// only for the owner at or above a quarter of health.
    /// </summary>
    IEnumerator HurtEffect(Transform trans)
    {
        imageTweener.DORestart();
        imageTweener.DOPlay();
        img_direction.enabled = true;
        Vector3 relativePos = trans.position - transform.position;

        // the second argument, upwards, defaults to Vector3.up
        Quaternion rotation = Quaternion.LookRotation(relativePos);
        var rot = Quaternion.Angle(rotation, transform.localRotation);
        if (Vector3.Dot(transform.right, relativePos) > 0.0f) rot = -rot;

        direction.localRotation = Quaternion.Euler(0, 0, rot);
        yield return new WaitForSeconds(2);

        img_direction.enabled = false;
    }
}
