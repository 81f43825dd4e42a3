/*
 * Handles a soldier standing near medipacks and ammopacks, and shows the suicide button. The
 * trigger callbacks set the isHealing and isGettingAmmo flags, show their icons, apply healing or
 * ammo on a timer, and clear everything on exit. Update advances all timers and, every three
 * seconds, rechecks nearby colliders to clear flags that no exit event cleared. Healing happens
 * only once takeDamageTimer, which counts up in Update, passes 5 seconds.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using CoverShooter;

public class PlayerTriggerManager : MonoBehaviour {
    float currentTouchingTimer;
    float currentMedipackTimer;
    float currentAmmopackTimer;
    public float takeDamageTimer;
    float touchingCheckTimer = 3;
    float medipackTimer = 1;
    float ammopackTimer = 10;
    public PlayerHealth playerHealth;
    public ThirdPersonController tpc;
    public Image img_medipackHealing;
    public Image img_ammopackGetting;
    bool isHealing;
    bool isGettingAmmo;
    public PlayerWeapons pw;
    void OnTriggerStay(Collider other){
		if(other.tag == "MedipackEffect"){
			if (!isHealing) {
				isHealing = true;
                img_medipackHealing.enabled = true;
			}
			// Heals at most once per second, capped at full health: with health 100, current 90
			// and a healing amount of 25, the 115 becomes 100. The value is sent by RPC to all
			// clients rather than set locally. If damage came within the last 5 seconds, the timer
			// still resets and the icon flashes red instead of green.
			if (currentMedipackTimer > medipackTimer && !playerHealth.isDead) {
                if (takeDamageTimer > 5) {
                    isHealing = true;
                    int newHealth = playerHealth.currentHealth + GameSettings.medipack_healingAmount;
                    if (newHealth > playerHealth.health) {
                        newHealth = playerHealth.health;
                    }
                    playerHealth.pv.RPC("SyncHealth", PhotonTargets.All, newHealth);
                    currentMedipackTimer = 0;
                    // Finishing any running tween first lets each flash start again from white.
                    img_medipackHealing.DOComplete();
                    img_medipackHealing.color = Color.white;
                    img_medipackHealing.DOColor(Color.green, 1f);
                } else {
                    currentMedipackTimer = 0;
                    img_medipackHealing.DOComplete();
                    img_medipackHealing.color = Color.white;
                    img_medipackHealing.DOColor(Color.red, 1f);
                }
			}
		}
		if(other.tag == "AmmopackEffect"){
            if (!isGettingAmmo){
                isGettingAmmo = true;
                img_ammopackGetting.enabled = true;
            }
            // Refills at most every 10 seconds. Because the timer also runs outside packs, the
            // first refill comes at once if 10 seconds have passed since the last one. Each
            // weapon's main Gun gets its BulletInventory set to MaxBullet.
            if (currentAmmopackTimer > ammopackTimer && !playerHealth.isDead){
                isGettingAmmo = true;
                tpc.InputReload();
                foreach (Weapon w in pw.weapons){
                    Gun g = w.mainWeapon.GetComponent<Gun>();
                    g.BulletInventory = g.MaxBullet;
                }
                currentAmmopackTimer = 0;
            }
        }
	}
    void Update(){
        takeDamageTimer += Time.deltaTime;
        currentMedipackTimer += Time.deltaTime;
        currentTouchingTimer += Time.deltaTime;
        currentAmmopackTimer += Time.deltaTime;

        // The recheck uses a fixed 5-unit sphere around the player, not the trigger's own size. It
        // clears a state that OnTriggerExit never reported, since Unity raises no exit when a
        // trigger collider is disabled or destroyed.
        if (currentTouchingTimer > touchingCheckTimer){
            if (isHealing || isGettingAmmo){
                bool hasAmmopackAround = false;
                bool hasMedipackAround = false;
                Collider[] hitColliders = Physics.OverlapSphere(transform.position, 5);
                for (int i = 0; i < hitColliders.Length; i++) {
                    if(hitColliders[i].tag == "MedipackEffect"){
                        hasMedipackAround = true;
                    }
                    if(hitColliders[i].tag == "AmmopackEffect"){
                        hasAmmopackAround = true;
                    }
                }
                if (!hasMedipackAround) {
                    isHealing = false;
                    img_medipackHealing.DOComplete();
                    img_medipackHealing.enabled = false;
                }
                if(!hasAmmopackAround){
                    isGettingAmmo = false;
                    img_ammopackGetting.enabled = false;
                }
                currentTouchingTimer = 0;
            }
        }
        // The suicide button is this player's own: other players' soldiers leave it alone. It is
        // only available while alive and after 5 seconds without damage. The active state is
        // checked first to avoid calling SetActive every frame.
        if (!playerHealth.pv.isMine) {
            return;
        }
        if (takeDamageTimer > 5 && !playerHealth.isDead) {
            if(!WorldManager.btn_suicide.activeSelf){
                WorldManager.btn_suicide.SetActive(true);
            }
        } else {
            if(WorldManager.btn_suicide.activeSelf){
                WorldManager.btn_suicide.SetActive(false);
            }
        }
    }
    void OnTriggerExit(Collider other){
		// Leaving a pack clears its state and hides its icon at once, without waiting for the
		// periodic recheck.
		if (other.tag == "MedipackEffect") {
			isHealing = false;
			img_medipackHealing.DOComplete ();
            img_medipackHealing.enabled = false;
		}
		if(other.tag == "AmmopackEffect"){
            isGettingAmmo = false;
            img_ammopackGetting.enabled = false;
        }
	}
}
