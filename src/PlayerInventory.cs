/*
 * Manages a soldier's limited consumable items (grenades, mines, bandages, medi and ammo packs),
 * including their cooldown display and networked use. Start initialises every SoldierConsumable
 * and shows only the class-specific button for the soldier type. Update advances a shared general
 * cooldown plus each item's own cooldown and fills its cooldown image. An act_ method passes both
 * cooldown gates, spends one unit and broadcasts an RPC, so every client plays the animation and
 * runs the matching coroutine. Only the owning client spawns networked objects, applies damage
 * setup or healing, and clears the static isUsingSkill flag.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CoverShooter;

public class PlayerInventory : MonoBehaviour
{
    /// <summary>
    /// Static, so one flag is shared by every PlayerInventory in the running game; the act_ methods
    /// set it and the owner's coroutines clear it once the action ends.
    /// </summary>
    public static bool isUsingSkill = false;

    /// <summary>
    /// One inventory slot configured in the inspector; count, cooldowns and UI references live
    /// here, while PlayerInventory drives the timing.
    /// </summary>
    [System.Serializable]
    public class SoldierConsumable
    {
        /// <summary>
        /// Also used as the EncryptedPlayerPrefs key when a unit is spent, so each slot needs a
        /// distinct name.
        /// </summary>
        public string name;
        public ConsumableType consumableType;
        public int count;
        public Image img_cooldown;
        public Text txt_consumableCount;
        public float currentCooldown;
        public float cooldown;
        /// <summary>
        /// When true, the slot shows its remaining count and its button is hidden once the count
        /// reaches zero; when false, neither UI update happens.
        /// </summary>
        public bool canBuyable;

        public GameObject button;

        /// <summary>
        /// Resets stock to its starting amount: grenades 2, mines 1, every other type 3. Setting
        /// currentCooldown equal to cooldown makes the item usable after the first Update tick,
        /// because the gates test currentCooldown &gt; cooldown strictly.
        /// </summary>
        public void GetConsumable()
        {
            count = 3;
            if (consumableType == ConsumableType.Grenade)
            {
                cooldown = GameSettings.grenade_cooldown;
                currentCooldown = GameSettings.grenade_cooldown;
                count = 2;
            }
            else if (consumableType == ConsumableType.AntiTankGrenade)
            {
                cooldown = GameSettings.antiTank_cooldown;
                currentCooldown = GameSettings.antiTank_cooldown;
            }
            else if (consumableType == ConsumableType.Mine)
            {
                count = 1;
                cooldown = GameSettings.mine_cooldown;
                currentCooldown = GameSettings.mine_cooldown;
            }
            else if (consumableType == ConsumableType.Bandage)
            {
                cooldown = GameSettings.bandage_cooldown;
                currentCooldown = GameSettings.bandage_cooldown;
                count = 3;
            }
            else if (consumableType == ConsumableType.Ammopack)
            {
                cooldown = GameSettings.ammopack_cooldown;
                currentCooldown = GameSettings.ammopack_cooldown;
            }
            else if (consumableType == ConsumableType.Medipack)
            {
                cooldown = GameSettings.medipack_cooldown;
                currentCooldown = GameSettings.medipack_cooldown;
            }
            
            
            if (count <= 0 && canBuyable)
            {
                button.SetActive(false);
            }
            
            if (canBuyable){
                txt_consumableCount.text = count.ToString();
            }
        }

        /// <summary>
        /// Spends one unit and saves the new count under name. Callers reset the cooldowns
        /// themselves; this only handles stock, saving and UI.
        /// </summary>
        public void UseConsumable()
        {
            count -= 1;
            EncryptedPlayerPrefs.SetInt(name,count);

            if (count <= 0 && canBuyable)
            {
                button.SetActive(false);
            }
            
            if (canBuyable){
                txt_consumableCount.text = count.ToString();
            }
        }

        public enum ConsumableType
        {
            Bandage,
            Grenade,
            Mine,
            AntiTankGrenade,
            Medipack,
            Ammopack
        }
    }

    
   public Text txt_warSupply;
    
    /// <summary>
    /// Each act_ method reads a fixed index, so the list order must be 0 grenade, 1 bandage, 2
    /// mine, 3 anti-tank grenade, 4 medipack, 5 ammopack, regardless of the ConsumableType set on
    /// each entry.
    /// </summary>
    public List<SoldierConsumable> consumables;
    /// <summary>
    /// Time since any consumable was last used; every act_ method requires it to exceed
    /// generalCooldown, so two items can't be used within one second by default.
    /// </summary>
    float currentGeneralCooldown;
    public float generalCooldown = 1f;

    public PhotonView pv;

    /// <summary>
    /// Class-specific buttons; Start shows at most one of them, chosen by
    /// SetupSoldierStats.soldierType.
    /// </summary>
    public GameObject btn_AntiTank;

    public GameObject btn_Ammopack;
    public GameObject btn_Medipack;
    

    void Start()
    {

        // Must run before any act_ call so cooldown and count have their starting values.
        foreach (var consumable in consumables)
        {
            consumable.GetConsumable();
        }
        
        SetupSoldierStats ss = GetComponent<SetupSoldierStats>();
        
        // Assault keeps anti-tank, medic keeps medipack, heavy keeps ammopack, and sniper hides
        // all three; another soldier type leaves the buttons as set in the scene.
        switch (ss.soldierType)
        {
            case SetupSoldierStats.SoldierType.assault:
                btn_Ammopack.SetActive(false);
                btn_Medipack.SetActive(false);
                btn_AntiTank.SetActive(true);
                break;
            case  SetupSoldierStats.SoldierType.medic:
                btn_Ammopack.SetActive(false);
                btn_AntiTank.SetActive(false);
                btn_Medipack.SetActive(true);
                break;
            case  SetupSoldierStats.SoldierType.heavy:
                btn_Medipack.SetActive(false);
                btn_AntiTank.SetActive(false);
                btn_Ammopack.SetActive(true);
                break;
            case SetupSoldierStats.SoldierType.sniper:
                btn_Ammopack.SetActive(false);
                btn_Medipack.SetActive(false);
                btn_AntiTank.SetActive(false);
                break;
        }
    }

    void Update()
    {
        // Refreshed every frame from the shared score manager rather than on change.
        txt_warSupply.text = ScoreHudManager.totalWarsupply.ToString();
        
        currentGeneralCooldown += Time.deltaTime;
        
        foreach (var consumable in consumables)
        {
            // Keeps growing without limit after the cooldown ends; only the comparison against
            // cooldown matters to the act_ gates.
            consumable.currentCooldown += Time.deltaTime;

            // The fill is written only until shortly past the cooldown. Example: cooldown 5 gives
            // fill 0.5 at 2.5 s; the 0.1 s margin lets one frame past 5 s write a value of at
            // least 1, so the image ends full and is then left alone.
            if (consumable.currentCooldown < consumable.cooldown + 0.1f)
            {
                consumable.img_cooldown.fillAmount = consumable.currentCooldown / consumable.cooldown;        
            }
        }
    }
    
    /// <summary>
    /// The grenade action also requires count &gt; 0. On success it turns the character toward the
    /// controller's body target, restarts both cooldowns, spends a unit and broadcasts the throw.
    /// </summary>
    public void act_Grenade()
    {
        SoldierConsumable consumable = consumables[0];
        
        if (currentGeneralCooldown > generalCooldown && consumable.currentCooldown > consumable.cooldown && consumable.count > 0)
        {
            print("Bomb2");
            isUsingSkill = true;
            _motor.InputPossibleImmediateTurn();
            _motor.SetBodyTarget(_tpsController.BodyTargetInput);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
            
            consumable.currentCooldown = 0;
            currentGeneralCooldown = 0;
            consumable.UseConsumable();
           
            // Sent to All, including this client, so the local animation and projectile come from
            // the same RPC path as on remote clients. The camera's forward vector scaled by 300 is
            // passed as a direction.
            pv.RPC("ThrowSomething", PhotonTargets.All,"Grenade", _tpsCamera.transform.forward * 300f);
        }
    }

    /// <summary>
    /// Gated only by the general and own cooldowns; the stock count is updated by UseConsumable but
    /// not tested here.
    /// </summary>
    public void act_AntiTankGrenade()
    {
        SoldierConsumable consumable = consumables[3];
        
        if (currentGeneralCooldown > generalCooldown && consumable.currentCooldown > consumable.cooldown )
        {
            isUsingSkill = true;

            _motor.InputPossibleImmediateTurn();
            _motor.SetBodyTarget(_tpsController.BodyTargetInput);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
            consumable.currentCooldown = 0;
            currentGeneralCooldown = 0;
            consumable.UseConsumable();
            pv.RPC("ThrowSomething", PhotonTargets.All,"AntiTankGrenade", _tpsCamera.transform.forward * 300f);
        }
    }

    /// <summary>
    /// Like act_Grenade, this requires count &gt; 0, which for a mine starts at 1.
    /// </summary>
    public void act_Mine()
    {
        SoldierConsumable consumable = consumables[2];
        
        if (currentGeneralCooldown > generalCooldown && consumable.currentCooldown > consumable.cooldown && consumable.count > 0)
        {
            isUsingSkill = true;

            _motor.InputPossibleImmediateTurn();
            _motor.SetBodyTarget(_tpsController.BodyTargetInput);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
            consumable.currentCooldown = 0;
            currentGeneralCooldown = 0;
            consumable.UseConsumable();
            pv.RPC("ThrowSomething", PhotonTargets.All,"Mine", _tpsCamera.transform.forward * 300f);
        }
    }
    /// <summary>
    /// Medic item; the pack itself is network-spawned by the owner in MedipackProcess.
    /// </summary>
    public void act_Medipack()
    {
        SoldierConsumable consumable = consumables[4];
        
        if (currentGeneralCooldown > generalCooldown && consumable.currentCooldown > consumable.cooldown )
        {
            isUsingSkill = true;

            _motor.InputPossibleImmediateTurn();
            _motor.SetBodyTarget(_tpsController.BodyTargetInput);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
            consumable.currentCooldown = 0;
            currentGeneralCooldown = 0;
            consumable.UseConsumable();

            pv.RPC("ThrowSomething", PhotonTargets.All,"Medipack", _tpsCamera.transform.forward * 300f);
        }

    }
    
    /// <summary>
    /// Heavy-class item; the pack itself is network-spawned by the owner in AmmopackProcess.
    /// </summary>
    public void act_Ammopack()
    {
        SoldierConsumable consumable = consumables[5];
        
        if (currentGeneralCooldown > generalCooldown && consumable.currentCooldown > consumable.cooldown )
        {
            isUsingSkill = true;

            _motor.InputPossibleImmediateTurn();
            _motor.SetBodyTarget(_tpsController.BodyTargetInput);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
            consumable.currentCooldown = 0;
            currentGeneralCooldown = 0;
            consumable.UseConsumable();

            pv.RPC("ThrowSomething", PhotonTargets.All,"Ammopack", _tpsCamera.transform.forward * 300f);
        }

    }
    
    /// <summary>
    /// Runs on every client. It picks the animation trigger (throw for grenades, lower for placed
    /// items) and starts the coroutine by its string name; an unknown itemType does nothing.
    /// </summary>
    [PunRPC]
    public void ThrowSomething(string itemType, Vector3 targetpos)
    {
        switch (itemType)
        {
            case "Grenade":
                anim.SetTrigger("SkillGrenade");
                StartCoroutine("GrenadeProcess", targetpos);
                break;
            
            case "AntiTankGrenade":
                anim.SetTrigger("SkillGrenade");
                StartCoroutine("AntiTankGrenadeProcess", targetpos);
                break;
            
            case "Mine":
                anim.SetTrigger("SkillLower");
                StartCoroutine("MineProcess", targetpos);
                break;
            
            case "Medipack":
                anim.SetTrigger("SkillLower");
                StartCoroutine("MedipackProcess", targetpos);
                break;
            
            case "Ammopack":
                anim.SetTrigger("SkillLower");
                StartCoroutine("AmmopackProcess", targetpos);
                break;
        }
    }
    
    
    
    /// <summary>
    /// Timeline: 0.3 s into the animation the owner re-aims, 0.1 s later the grenade appears, and
    /// the owner clears isUsingSkill after another 0.1 s.
    /// </summary>
    IEnumerator GrenadeProcess(Vector3 targetpos)
    {
        yield return new WaitForSeconds(0.3f);
        if (pv.isMine)
        {
            _motor.InputPossibleImmediateTurn();
            _motor.SetBodyTarget(_tpsController.BodyTargetInput);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
        }
        
        yield return new WaitForSeconds(0.1f);
        // LookRotation uses only the direction of targetpos, so the ×300 scaling in the RPC
        // doesn't change the rotation.
        Quaternion rot = Quaternion.LookRotation(targetpos, Vector3.up);
        // Plain Instantiate on each client, so every client has its own local grenade; only the
        // owner's copy is set up with damage and the owner's view ID.
        GameObject pb = Instantiate(prefab_Grenade, grenadeThrowPoint.position, rot);
        grenadeSource.PlayOneShot(grenadeClip);
        if (pv.isMine) 
        {
            pb.GetComponent<GrenadeBase>().SetGrenade(true, pv.viewID, this, GameSettings.grenade_damage);
            yield return new WaitForSeconds(0.1f);
            isUsingSkill = false;
        }
    }
    
    IEnumerator AntiTankGrenadeProcess(Vector3 targetpos)
    {
        yield return new WaitForSeconds(0.3f);
        if (pv.isMine)
        {
            _motor.InputPossibleImmediateTurn();
            _motor.SetBodyTarget(_tpsController.BodyTargetInput);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
        }
        
        yield return new WaitForSeconds(0.1f);
        Quaternion rot = Quaternion.LookRotation(targetpos, Vector3.up);
        GameObject pb = Instantiate(prefab_AntiTankGrenade, grenadeThrowPoint.position, rot);
        grenadeSource.PlayOneShot(grenadeClip);
        if (pv.isMine) 
        {
            pb.GetComponent<GrenadeBase>().SetGrenade(true, pv.viewID, this, GameSettings.antiTank_damage);
            yield return new WaitForSeconds(0.1f);
            isUsingSkill = false;
        }
    }

    /// <summary>
    /// Unlike the grenades, the mine is created with PhotonNetwork.Instantiate by the owner only,
    /// and others receive it through the network; the throw sound still plays on every client.
    /// </summary>
    IEnumerator MineProcess(Vector3 targetpos)
    {
        yield return new WaitForSeconds(0.3f);
        if (pv.isMine)
        {
            _motor.InputPossibleImmediateTurn();
            _motor.SetBodyTarget(_tpsController.BodyTargetInput);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
        }
        
        yield return new WaitForSeconds(0.1f);
        Quaternion rot = Quaternion.LookRotation(targetpos, Vector3.up);
        grenadeSource.PlayOneShot(grenadeClip);
        if (pv.isMine) 
        {
            GameObject pb = PhotonNetwork.Instantiate("Mine", mineThrowPoint.position, rot, 0);
            // Switches the spawned mine from kinematic to physics-driven so it drops from
            // mineThrowPoint, and enables MineBase only on the owner's instance.
            pb.GetComponent<Rigidbody>().isKinematic = false;
            pb.GetComponent<Rigidbody>().useGravity = true;
            pb.GetComponent<MineBase>().enabled = true;
            // Tracked so InventoryDie can network-destroy every mine this player placed.
            myMines.Add(pb);


            pb.GetComponent<MineBase>().SetMine(true, pv.viewID, this,GameSettings.mine_damage);
            
            
            yield return new WaitForSeconds(0.1f);
            isUsingSkill = false;
        }
    }

    public List<GameObject> myMines;
    
    
     /// <summary>
     /// Same timing as the other throws; the owner spawns the pack and then calls SetMedipack on
     /// all clients through the pack's own PhotonView.
     /// </summary>
     IEnumerator MedipackProcess(Vector3 targetpos)
    {
        yield return new WaitForSeconds(0.3f);
        if (pv.isMine)
        {
            _motor.InputPossibleImmediateTurn();
            _motor.SetBodyTarget(_tpsController.BodyTargetInput);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
        }
        
        yield return new WaitForSeconds(0.1f);
        Quaternion rot = Quaternion.LookRotation(targetpos, Vector3.up);
        grenadeSource.PlayOneShot(medipackClip);
        if (pv.isMine) 
        {
            GameObject pb = PhotonNetwork.Instantiate("Medipack", mineThrowPoint.position, rot, 0);
            MedipackBase mb = pb.GetComponent<MedipackBase>();
            mb.rigid.isKinematic = false;
            mb.rigid.useGravity = true;
            mb.enabled = true;
            mb.pv.RPC("SetMedipack", PhotonTargets.All);
            myMedipacks.Add(pb);
            
            yield return new WaitForSeconds(0.1f);
            isUsingSkill = false;
            
        }
    }

    public List<GameObject> myMedipacks;
     /// <summary>
     /// Mirrors MedipackProcess with the ammopack prefab name, sound and SetAmmopack RPC.
     /// </summary>
     IEnumerator AmmopackProcess(Vector3 targetpos)
    {
        yield return new WaitForSeconds(0.3f);
        if (pv.isMine)
        {
            _motor.InputPossibleImmediateTurn();
            _motor.SetBodyTarget(_tpsController.BodyTargetInput);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
        }
        
        yield return new WaitForSeconds(0.1f);
        Quaternion rot = Quaternion.LookRotation(targetpos, Vector3.up);
        grenadeSource.PlayOneShot(ammopackClip);
        if (pv.isMine) 
        {
            GameObject pb = PhotonNetwork.Instantiate("Ammopack", mineThrowPoint.position, rot, 0);
            AmmopackBase ab = pb.GetComponent<AmmopackBase>();
            ab.rigid.isKinematic = false;
            ab.rigid.useGravity = true;
            ab.enabled = true;
            ab.pv.RPC("SetAmmopack", PhotonTargets.All);
            myAmmoPacks.Add(pb);
            
            
            
            yield return new WaitForSeconds(0.1f);
            isUsingSkill = false;
        }
    }

    public List<GameObject> myAmmoPacks;

    public Animator anim;
    /// <summary>
    /// Motor, controller and camera references used to turn the character toward BodyTargetInput
    /// before a throw and to derive the throw direction.
    /// </summary>
    [Header("Grenade")]
    public CharacterMotor _motor;
    public ThirdPersonController _tpsController;
    public ThirdPersonCamera _tpsCamera;
    public ThirdPersonInput _tpsInput;
    public GameObject prefab_Grenade;
    public GameObject  prefab_AntiTankGrenade;
    public GameObject prefab_Mine;
    public Transform grenadeThrowPoint;
    public Transform mineThrowPoint;

    public AudioSource grenadeSource;
    public AudioClip grenadeClip;

    public AudioClip medipackClip;
    public AudioClip ammopackClip;


   
  

    
    public PlayerHealth playerHealth;
    public AudioClip bandageClip;
    
    /// <summary>
    /// Unlike the throws, healing is applied locally through HealingTimer rather than via the RPC;
    /// BandageSync only plays the animation and sound on every client.
    /// </summary>
    public void act_Bandage()
    {
        SoldierConsumable consumable = consumables[1];
        
        if (currentGeneralCooldown > generalCooldown && consumable.currentCooldown > consumable.cooldown)
        {
            isUsingSkill = true;

            _motor.InputPossibleImmediateTurn();
            _motor.SetBodyTarget(_tpsController.BodyTargetInput);
            _motor.SetAimTarget(_tpsController.BodyTargetInput);
            consumable.UseConsumable();

            consumable.currentCooldown = 0;
            currentGeneralCooldown = 0;
            pv.RPC("BandageSync", PhotonTargets.All);
            // The 3-second timer matches the 3-second circle fill started by HealingProcess, so
            // the visual completes as the health update is sent.
            StartCoroutine("HealingTimer", GameSettings.bandage_healingAmount);
            HealingProcess();
        }
    }

    [PunRPC]
    public void BandageSync()
    {
        anim.SetTrigger("Bandage");
        grenadeSource.PlayOneShot(bandageClip);
    }

    /// <summary>
    /// Heals after a fixed delay, capped at max health. Example: current 80, heal 30, max 100 gives
    /// 110, clamped to 100 and broadcast via SyncHealth; a dead player gets no heal, but
    /// isUsingSkill is still cleared.
    /// </summary>
    private IEnumerator HealingTimer(int healingAmount)
    {
        yield return  new WaitForSeconds(3);

        if (!playerHealth.isDead)
        {
            int calc = playerHealth.currentHealth + healingAmount;
            if (calc > playerHealth.health)
            {
                calc = playerHealth.health;
            }
            playerHealth.pv.RPC("SyncHealth", PhotonTargets.All, calc);
        }
        isUsingSkill = false;
    }

    public DOTweenAnimation tw_hitCrosshair;
    public Image img_hitCrosshair;

    /// <summary>
    /// Stopping before starting restarts the 1-second hit marker on every hit, instead of an older
    /// coroutine hiding it early.
    /// </summary>
    public void HitCrosshairProcess()
    {
        StopCoroutine("CrosshairProcessing");
        StartCoroutine("CrosshairProcessing");
    }

    /// <summary>
    /// Restarting the tween before playing replays the hit animation from its beginning even if it
    /// was mid-play.
    /// </summary>
    private IEnumerator CrosshairProcessing()
    {
        img_hitCrosshair.enabled = true;
        tw_hitCrosshair.DORestart();
        tw_hitCrosshair.DOPlay();
        yield return new WaitForSeconds(1);
        img_hitCrosshair.enabled = false;
    }
    
    public DOTweenAnimation tw_healingCircle;
    public Image img_healingCircle;
    public Image img_hearth;

    /// <summary>
    /// Restarts the healing indicator so a new bandage resets the fill to zero.
    /// </summary>
    public void HealingProcess()
    {
        StopCoroutine("HealingProcessing");
        StartCoroutine("HealingProcessing");
    }

    /// <summary>
    /// Colors are reset to white before showing, and the circle fill tweens from 0 to 1 over the
    /// same 3 seconds the coroutine waits before hiding both images.
    /// </summary>
    private IEnumerator HealingProcessing()
    {
        
        img_healingCircle.color = Color.white;
        img_hearth.color = Color.white;
        img_healingCircle.fillAmount = 0;
        img_healingCircle.enabled = true;
        img_hearth.enabled = true;
        img_healingCircle.DOFillAmount(1, 3);
        yield return new WaitForSeconds(3);
        img_healingCircle.enabled = false;
        img_hearth.enabled = false;
       
    }

    /// <summary>
    /// On death, hides the healing indicator and network-destroys every mine, ammopack and medipack
    /// this player spawned, using the lists filled by the owner's process coroutines.
    /// </summary>
    public void InventoryDie()
    {
        img_healingCircle.gameObject.SetActive(false);

        foreach (var mine in myMines)
        {
            PhotonNetwork.Destroy(mine);
        }
        foreach (var ammopack in myAmmoPacks)
        {
            PhotonNetwork.Destroy(ammopack);
        }
        foreach (var medipack in myMedipacks)
        {
            PhotonNetwork.Destroy(medipack);
        }
        
    }
}
