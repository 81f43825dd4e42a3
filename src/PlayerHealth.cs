/*
 * Tracks a networked soldier's health, kills and deaths, and drives its health bars, hurt feedback
 * and respawn camera. TakeDamage arrives as a Photon RPC on every client, and each copy subtracts
 * health and rescales both bars. Only the owning client updates its own number, hurt effect and
 * death bookkeeping, and only the client that owns the shooter's view grants the kill. Death runs
 * through TakeDamage, then Die, then the DestroyMe coroutine, which shows a death camera, resets
 * deployment and network-destroys the player, while SyncHealth lets the master client push current
 * health to a newly joined player.
 */
using CoverShooter;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

[System.Serializable]
public class Weapon
{
    public int id;
    public string _name;
    public GameObject mainWeapon;
    public GameObject fakeWeapon;
    public GameObject ikWeapon;
    public GameObject holsterWeapon;
    public Transform ikRightHand;
    public Transform ikLeftHand;

    /// <summary>
    /// Hides the three in-hand weapon objects and shows the holstered one; EnableWeapon is the
    /// exact inverse, and every referenced object must be assigned or the call throws.
    /// </summary>
    public void DisableWeapon()
    {
        mainWeapon.SetActive(false);
        fakeWeapon.SetActive(false);
        ikWeapon.SetActive(false);
        holsterWeapon.SetActive(true);
    }

    public void EnableWeapon()
    {
        mainWeapon.SetActive(true);
        fakeWeapon.SetActive(true);
        ikWeapon.SetActive(true);
        holsterWeapon.SetActive(false);
    }
}

public class PlayerHealth : MonoBehaviour
{
    /// <summary>
    /// Set by SetColor and compared against "Red Force" to choose which team scores a kill, so any
    /// other value counts as blue.
    /// </summary>
    public string playerTeam = string.Empty;
    public PhotonView pv;

    /// <summary>
    /// Maximum health and the divisor for every bar scale; a zero here makes the float division
    /// give infinity or NaN instead of a fraction.
    /// </summary>
    public int health;
    /// <summary>
    /// Can go below zero after a lethal hit; only the bar scale is clamped at zero, not this value.
    /// </summary>
    public int currentHealth;

    public Color redColor;
    public Color blueColor;
    public Text txt_Health;

    public GameObject myHealthUI;
    public GameObject worldHealthUI;
    public Text txt_PlayerName;
    public RectTransform myHealthBar;
    public RectTransform othersHealthBar;
    

    /// <summary>
    /// Set on the first lethal hit so the death branch in TakeDamage runs once per life even when
    /// more hits arrive at zero health.
    /// </summary>
    public bool isDead;
    public SmoothFollow deathCam;
    public GameObject playerCam;
    public DeploymentManager deploymentManager;
    /// <summary>
    /// Captured in Awake before any tint, so the bar can return from the red low-health colour.
    /// </summary>
    private Color lowHealthColor;
    private Color normalHealthColor;
    public List<GameObject> hitBoxes;
    public GameObject bombHitBox;

    public Text txt_Rating;

    public AudioSource hurtSource;
    public List<AudioClip> hurtClips;

    public PlayerTriggerManager ptm;

    public RectTransform direction;
    public Image img_direction;
    public DOTweenAnimation imageTweener;

    void Awake()
    {
        // Must run before any damage tints the bar, or the low-health colour would be cached as
        // the normal one.
        normalHealthColor = myHealthBar.GetComponent<Image>().color;
        // Red at about 78% opacity (200/255).
        lowHealthColor = new Color(1, 0, 0, 200f/255);

        // The owner sees the screen-space health UI; every other client's copy of this player
        // shows the world-space bar instead.
        if (pv.isMine)
        {
            PhotonNetwork.player.SetScore(PhotonNetwork.GetPing(), "ping");
            worldHealthUI.SetActive(false);
            myHealthUI.SetActive(true);
        }
        else
        {
            worldHealthUI.SetActive(true);
            myHealthUI.SetActive(false);
        }

        // The rating comes from local storage, so every player copy on this client displays this
        // machine's own value.
        int rating = EncryptedPlayerPrefs.GetInt("rating");
        txt_Rating.text = rating.ToString();

        
    }

    /// <summary>
    /// Records the team and colours the world bar and name label: exactly "Red Force" gets
    /// redColor, any other name gets blueColor.
    /// </summary>
    public void SetColor(string name)
    {
        playerTeam = name;
        txt_PlayerName.text = pv.owner.NickName;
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

    /// <summary>
    /// Runs on every client through RPC. When viewID is 123456 or no view with that ID exists, view
    /// 1 stands in and viewID becomes 123456, which later skips the damage HUD and kill credit.
    /// Example: health 100, currentHealth 40 and amount 50 give -10, the bar scale -0.1 is clamped
    /// to 0, and the death branch runs.
    /// </summary>
    [PunRPC]
    public void TakeDamage(int amount, int viewID, bool isHeadshot)
    {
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
                viewID = 123456;
                view = PhotonView.Find(1);
            }
            
        }

        currentHealth -= amount;

        Vector3 healthBarScale = myHealthBar.localScale;
        // Example: health 100 and currentHealth 75 give an x scale of 0.75; y and z keep their
        // current values.
        healthBarScale.x = (float)currentHealth / health;
        if (healthBarScale.x < 0) healthBarScale.x = 0f;
        myHealthBar.localScale = healthBarScale;
        othersHealthBar.localScale = healthBarScale;

        // Only the owner, and only while still alive, resets the damage timer on ptm, refreshes
        // ping, updates the number and plays the hurt effect.
        if (pv.isMine)
        {
            if(currentHealth > 0)
            {
                ptm.takeDamageTimer = 0;
                PhotonNetwork.player.SetScore(PhotonNetwork.GetPing(), "ping");
                if (currentHealth < 0)
                {
                    currentHealth = 0;
                }
                txt_Health.text = currentHealth.ToString();

                // Started by name so DestroyMe can stop it with StopCoroutine("HurtEffect").
                StartCoroutine("HurtEffect", view.transform);
            }


           
            
        }

        
        
        
        // Later lethal RPCs find isDead already set and fall to the else branch, which only
        // updates the HUD and bar colour.
        if (currentHealth <= 0 && isDead == false)
        {
            if(viewID != 123456)
            {
                // Only the client owning the shooter's view awards the kill, so the notification,
                // score HUD, kill count, rating increase and team point happen once across the
                // network.
                if (view.owner.ID == PhotonNetwork.player.ID)
                {
                    WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddNotification", PhotonTargets.All, 1500, view.owner.NickName, playerTeam, pv.owner.NickName);
                    
                    int tmpPoint = 0;

                    // A headshot kill scores GameSettings.score_HeadshotSoldier points on the HUD;
                    // any other kill scores score_StandartSoldier.
                    if (isHeadshot)
                    {
                        tmpPoint = GameSettings.score_HeadshotSoldier;
                    }
                    else
                    {
                        tmpPoint = GameSettings.score_StandartSoldier;
                    }

                    ScoreHudManager.HudResult("damage", "soldier", pv.owner.NickName, tmpPoint, isHeadshot, true);
                    PhotonNetwork.player.AddScore( 1, "kills");
                    
                    
                    int rating = EncryptedPlayerPrefs.GetInt("rating");
                    rating++;
                    EncryptedPlayerPrefs.SetInt("rating", rating);
                    txt_Rating.text = rating.ToString();
                    // A victim on any team other than "Red Force" earns the red team the point; a
                    // "Red Force" victim earns blue the point.
                    if (playerTeam != "Red Force")
                    {
                        WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddPointRedTeam", PhotonTargets.All, 1);
                    }
                    else
                    {
                        WorldManager.worldTransform.GetComponent<PhotonView>().RPC("AddPointBlueTeam", PhotonTargets.All, 1);
                    }
                }
            }
            
            // isDead is set before Die runs; hit boxes, the bomb hit box and the capsule collider
            // are then disabled on every client so the body stops receiving hits.
            isDead = true;
            Die(viewID);
            foreach (GameObject go in hitBoxes)
            {
                go.SetActive(false);
            }
            bombHitBox.SetActive(false);

            GetComponent<CapsuleCollider>().enabled = false;
        }
        else
        {

            // Non-lethal hit: the owner of the shooter's view sees the damage amount on the score
            // HUD.
            if (viewID != 123456)
            {
                if (view.owner.ID == PhotonNetwork.player.ID)
                {
                    ScoreHudManager.HudResult("damage", "soldier", view.owner.NickName, amount, isHeadshot, false);
                }
            }
            // A fixed threshold of 30 points, independent of maximum health, switches the own bar
            // to the red tint.
            if (currentHealth < 30)
            {
                myHealthBar.GetComponent<Image>().color = lowHealthColor;
            }
            else
            {
                myHealthBar.GetComponent<Image>().color = normalHealthColor;
            }
        }
    }

    /// <summary>
    /// Follows the same death steps as TakeDamage but with no killer, so there is no kill credit or
    /// team point, and DestroyMe receives 123456, which shortens the death camera to 0.1 seconds.
    /// </summary>
    [PunRPC]
    public void Suicide()
    {
        currentHealth = 0;

        Vector3 healthBarScale = myHealthBar.localScale;
        healthBarScale.x = (float)currentHealth / health;
        if (healthBarScale.x < 0) healthBarScale.x = 0f;
        myHealthBar.localScale = healthBarScale;
        othersHealthBar.localScale = healthBarScale;



        isDead = true;
        foreach (GameObject go in hitBoxes)
        {
            go.SetActive(false);
        }
        bombHitBox.SetActive(false);

        GetComponent<CapsuleCollider>().enabled = false;

        // The owner records a death, loses one rating point, shuts down inventory and movement,
        // then starts the respawn coroutine.
        if (pv.isMine)
        {
            
            PhotonNetwork.player.AddScore(1, "death");
            
            
            int rating = EncryptedPlayerPrefs.GetInt("rating");
            rating--;
            EncryptedPlayerPrefs.SetInt("rating", rating);
            txt_Rating.text = rating.ToString();

            GetComponent<PlayerInventory>().InventoryDie();
            GetComponent<CharacterMotor>().IsAlive = false;
            StartCoroutine("DestroyMe", 123456);
            print("Suicide");
            myHealthUI.SetActive(false);
        }
    }
    /// <summary>
    /// Owner-only death bookkeeping reached from TakeDamage; killerID goes to DestroyMe, where it
    /// chooses the death camera target.
    /// </summary>
    private void Die(int killerID)
    {
        if (pv.isMine)
        {
            print("Suicide değil");
            
            
            PhotonNetwork.player.AddScore(1, "death");
            
            
            int rating = EncryptedPlayerPrefs.GetInt("rating");
            rating--;
            EncryptedPlayerPrefs.SetInt("rating", rating);
            txt_Rating.text = rating.ToString();

            GetComponent<PlayerInventory>().InventoryDie();
            GetComponent<CharacterMotor>().IsAlive = false;
            StartCoroutine("DestroyMe", killerID);
            myHealthUI.SetActive(false);
        }
    }

    /// <summary>
    /// Waits one second, stops the hurt effect and swaps the player camera for the death camera for
    /// 5 seconds, or 0.1 when killerID is 123456. It then restores the player camera, closes the
    /// scoreboard, resets deployment and network-destroys this player after another 0.1 seconds.
    /// </summary>
    IEnumerator DestroyMe(int killerID)
    {
        print("killerId="+ killerID);
        yield return new WaitForSeconds(1);
        StopCoroutine("HurtEffect");
        playerCam.SetActive(false);
        float waitingTimer = 5f;
        if (killerID == 123456)
        {
            print(1);
            waitingTimer = 0.1f;
            Transform killerTransform = PhotonView.Find(1).transform;
            print(1 + "kn" +killerTransform.name);
            
        }
        else
        {
            print(2);
            // If no view with killerID exists any more, the camera follows the deployment manager
            // instead.
            if (PhotonView.Find(killerID))
            {
                Transform killerTransform = PhotonView.Find(killerID).transform;
                deathCam.target = killerTransform;
            }
            else
            {
                deathCam.target = deploymentManager.transform;
            }
            
        }

        // Puts the death camera 7 units above its target and makes it the current world camera;
        // with no target it keeps its last position.
        if (deathCam.target)
        {
            Vector3 tmpVec3 = deathCam.target.position;
            tmpVec3.y += 7;
            deathCam.transform.position = tmpVec3;
            WorldManager.currentCamera = deathCam.transform;

        }

        

        deathCam.gameObject.SetActive(true);
        yield return new WaitForSeconds(waitingTimer);
        
        deathCam.gameObject.SetActive(false);
        deathCam.target = null;
        playerCam.SetActive(true);
        WorldManager.currentCamera = playerCam.transform;
        ScoreManager.CloseScoreboard();
        deploymentManager.ResetDeployment();
        yield return new WaitForSeconds(0.1f);
        // Removes this player object on all clients, so nothing may touch it after this line.
        PhotonNetwork.Destroy(GetComponent<PhotonView>());

    }

    /// <summary>
    /// Overwrites health with an absolute value instead of subtracting, and only marks isDead at
    /// zero or below without running the death steps.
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
            // Only the normal colour is restored here; the low tint is applied by TakeDamage.
            if(currentHealth >= 30)
            {
                myHealthBar.GetComponent<Image>().color = normalHealthColor;
            }
            txt_Health.text = currentHealth.ToString();

            
        }
        if(currentHealth <= 0)
        {
            isDead = true;
        }
    }

    /// <summary>
    /// The master client sends its current health straight to each newly joined player, unless this
    /// player is already dead.
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (isDead == false)
            {
                pv.RPC("SyncHealth", newPlayer, currentHealth);

            }
        }
    }

    /// <summary>
    /// Plays the damage tween and a random hurt clip, then points the on-screen direction arrow
    /// toward the damage source for two seconds.
    /// </summary>
    IEnumerator HurtEffect(Transform trans)
    {
        imageTweener.DORestart();
        imageTweener.DOPlay();
        // The int overload of Random.Range excludes its upper bound, so any index from 0 to
        // Count-1 can be picked; an empty list throws.
        hurtSource.PlayOneShot(hurtClips[Random.Range(0,hurtClips.Count)]);
        img_direction.enabled = true;
        Vector3 relativePos = trans.position - transform.position;

        // the second argument, upwards, defaults to Vector3.up
        Quaternion rotation = Quaternion.LookRotation(relativePos);
        // The angle is unsigned, from 0 to 180, and is negated when the source is on the right.
        // Example: a source level and directly to the right gives 90, which becomes -90 on the
        // arrow's z axis.
        var rot = Quaternion.Angle(rotation, transform.localRotation);
        if (Vector3.Dot(transform.right, relativePos) > 0.0f) rot = -rot;

        direction.localRotation = Quaternion.Euler(0, 0, rot);
        yield return new WaitForSeconds(2);
        
        img_direction.enabled = false;
    }
}
