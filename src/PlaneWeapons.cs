/*
 * Drives a plane's machine gun and bombs for the owning client and for remote copies. On the
 * owner, Update advances the cooldown timers, tracks gun heat from the button state, fires while
 * allowed, and sends Bombardment as an RPC to all clients. isShooting is streamed through
 * OnPhotonSerializeView so remote copies replay the muzzle effects and sounds. Raycasts and damage
 * run only on the owner: MachineGunFire casts from the active barrel and MachineGunHit damages
 * everything near the hit point. Overheating sets isBurning, which blocks firing until heat has
 * cooled back to zero.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlaneWeapons : MonoBehaviour
{
    public PlaneNetwork pn;
    public Weapon machineWeapon;
    public Weapon bombWeapon;
    public PhotonView pv;
    public bool isShooting;
    public bool buttonPressing;
    public RepairingSystem rs;

    public GameObject heatScreen;
    public Image heatFiller;
    public Image icon_Fire;
    public float heatingSpeed;
    public float coolingSpeed;
    public float maxHeat;
    /// <summary>
    /// Rises by heatingSpeed and falls by coolingSpeed per second; reaching maxHeat sets isBurning.
    /// </summary>
    public float currentHeat;
    public bool isBurning;
    public AudioClip heatUpSFX;
    private Color heatColor;
    [Header("MachineGun Damage Variables")]
    public int mg_damage;

    [Header("Bomb Damage Variables")]
    public int bomb_damage;

    public bool hasBombWeapon = true;
    public bool isBigBomber = true;
    public bool hasMachineGun = true;

    public DOTweenAnimation tw_hitCrosshair;
    public Image img_hitCrosshair;

    [System.Serializable]
    public class Weapon
    {
        public string name;
        public WeaponType weaponType;
        public float fireRate;
        /// <summary>
        /// Seconds since this weapon last fired. Update adds deltaTime each frame, and a shot is
        /// allowed once the value exceeds fireRate, so fireRate acts as the interval in seconds.
        /// </summary>
        public float currentFireRate;

        public Transform leftFirePoint;
        public Transform rightFirePoint;
        public bool isRightShooting;
        public ParticleSystem leftShootingFX;
        public ParticleSystem rightShootingFX;
        public AudioSource rightSource;
        public AudioSource leftSource;
        public List<AudioClip> shootSFXS;
        public List<BulletFX> bullets;
        /// <summary>
        /// Index of the next BulletFX to fire, wrapping to 0 after the last entry.
        /// </summary>
        public int currentBullet;
        /// <summary>
        /// Shots from each side since that side last launched a visible bullet; see MachineGunFire.
        /// </summary>
        public int leftBulletFXTimer;
        public int rightBulletFXTimer;

        public Transform bombSpawnPoint;
        public GameObject bomb;
        public Image img_bombardFillCD;
        public AudioSource bombSource;
        public List<AudioClip> bombReleaseMetalSFXS;
    }

    public enum WeaponType
    {
        MachineGun,
        Bomb
    }

    /// <summary>
    /// Uses the same cooldown and repair check as the right-mouse path in Update. Resetting the
    /// timer before the RPC means a second call within the cooldown does nothing.
    /// </summary>
    public void act_Bombardment()
    {
        if (bombWeapon.currentFireRate > bombWeapon.fireRate && !rs.isRepairing)
        {
            bombWeapon.currentFireRate = 0;
            pv.RPC("Bombardment", PhotonTargets.All);
        }
    }

    /// <summary>
    /// Update reads buttonPressing every frame, so the gun keeps firing for as long as the button
    /// is held.
    /// </summary>
    public void act_FireDown()
    {
        buttonPressing = true;
    }

    public void act_FireUP()
    {
        buttonPressing = false;
    }

    void Update()
    {
        // Timers advance on every client, because remote copies also pass through FireWeapon's
        // timer check.
        machineWeapon.currentFireRate += Time.deltaTime;
        bombWeapon.currentFireRate += Time.deltaTime;

        if (pv.isMine)
        {
            if (hasBombWeapon)
            {
                // Fraction of the cooldown elapsed; for example, 1.5 s into a 3 s cooldown fills
                // half the image.
                bombWeapon.img_bombardFillCD.fillAmount = bombWeapon.currentFireRate / bombWeapon.fireRate;
            }

            #region HEAT

            if (hasMachineGun)
            {
                //HEAT
                if (heatScreen.activeSelf)
                {
                    if (!isBurning)
                    {
                        // Green and blue go from 1.5 at zero heat, through 1.0 at half heat, to
                        // 0.5 at full heat, so the bar shifts from white toward red. Once burning
                        // it is pure red.
                        heatColor = new Color(1, 1.5f - (currentHeat / maxHeat), 1.5f - (currentHeat / maxHeat));
                    }
                    else
                    {
                        heatColor = Color.red;
                    }
                    heatFiller.color = heatColor;
                    icon_Fire.color = heatColor;
                }

                heatFiller.fillAmount = currentHeat / maxHeat;

                if (!isShooting)
                {
                    // Heat can dip below zero for one frame. The next frame takes the else branch,
                    // which clamps heat to 0, hides the heat screen, clears isBurning and restores
                    // gun volume. That branch is the only place isBurning is cleared, so an
                    // overheated gun stays locked until fully cooled.
                    if (currentHeat > 0)
                    {
                        currentHeat -= Time.deltaTime * coolingSpeed;
                    }
                    else
                    {
                        if (heatScreen.activeSelf)
                        {
                            currentHeat = 0;
                            heatScreen.SetActive(false);
                            isBurning = false;
                            machineWeapon.leftSource.volume = 0.5f;
                            machineWeapon.rightSource.volume = 0.5f;
                        }
                    }
                }
            }

            #endregion HEAT

            //MACHINE GUN
            if (hasMachineGun && buttonPressing && !isBurning && !rs.isRepairing)
            {
                isShooting = true;
                FireWeapon();

                if (!heatScreen.activeSelf)
                {
                    heatScreen.SetActive(true);
                }

                // Heat grows with the time the button is held, not with the number of shots fired.
                currentHeat += Time.deltaTime * heatingSpeed;

                if (currentHeat >= maxHeat)
                {
                    isBurning = true;
                    // Volume is raised to full for the overheat sound and set back to 0.5 once the
                    // gun has cooled.
                    machineWeapon.leftSource.volume = 1;
                    machineWeapon.rightSource.volume = 1;
                    machineWeapon.leftSource.PlayOneShot(heatUpSFX);
                    machineWeapon.rightSource.PlayOneShot(heatUpSFX);
                }
            }
            //BOMB
            else if (hasBombWeapon && Input.GetKeyDown(KeyCode.Mouse1) && bombWeapon.currentFireRate > bombWeapon.fireRate && !rs.isRepairing)
            {
                bombWeapon.currentFireRate = 0;
                pv.RPC("Bombardment", PhotonTargets.All);
            }
            else
            {
                // Clearing isShooting lets heat cool and, through the stream, stops remote copies
                // from firing.
                isShooting = false;
            }
        }
        else
        {
            // Remote copies fire from the synced flag. MachineGunFire returns before its raycast
            // there, so only the owner deals damage.
            if (isShooting)
                FireWeapon();
        }
    }

    private void FireWeapon()
    {
        // At most one shot per frame, so a fireRate shorter than a frame still yields one shot per
        // frame.
        if (machineWeapon.currentFireRate > machineWeapon.fireRate)
        {
            machineWeapon.currentFireRate = 0;
            MachineGunFire();
            // Switching sides after each shot makes the left and right barrels alternate.
            machineWeapon.isRightShooting = !machineWeapon.isRightShooting;
        }
    }

    void MachineGunFire()
    {
        if (machineWeapon.isRightShooting)
        {
            machineWeapon.rightBulletFXTimer++;

            machineWeapon.rightShootingFX.time = 0;
            machineWeapon.rightShootingFX.Play();
            machineWeapon.rightSource.PlayOneShot(machineWeapon.shootSFXS[Random.Range(0, machineWeapon.shootSFXS.Count)]);

            // Random.Range(1, 3) returns 1 or 2, so this side launches a visible bullet on every
            // first or second shot.
            if (machineWeapon.rightBulletFXTimer >= Random.Range(1, 3))
            {
                machineWeapon.rightBulletFXTimer = 0;
                machineWeapon.bullets[machineWeapon.currentBullet].FireBullet(machineWeapon.rightFirePoint);

                // The index wraps: with three bullets the order is 0, 1, 2, 0.
                if (machineWeapon.currentBullet < machineWeapon.bullets.Count - 1)
                {
                    machineWeapon.currentBullet += 1;
                }
                else
                {
                    machineWeapon.currentBullet = 0;
                }
            }

            if (!pv.isMine)
                return;

            RaycastHit hit;
            // The ray has unlimited range along the fire point's forward axis; if it hits nothing,
            // no damage is dealt.
            if (Physics.Raycast(machineWeapon.rightFirePoint.position, machineWeapon.rightFirePoint.TransformDirection(Vector3.forward), out hit, Mathf.Infinity))
            {
                MachineGunHit(hit.point);
            }
        }
        else
        {
            machineWeapon.leftBulletFXTimer++;
            machineWeapon.leftShootingFX.time = 0;
            machineWeapon.leftShootingFX.Play();
            machineWeapon.leftSource.PlayOneShot(machineWeapon.shootSFXS[Random.Range(0, machineWeapon.shootSFXS.Count)]);

            if (machineWeapon.leftBulletFXTimer >= Random.Range(1, 3))
            {
                machineWeapon.leftBulletFXTimer = 0;
                machineWeapon.bullets[machineWeapon.currentBullet].FireBullet(machineWeapon.leftFirePoint);

                if (machineWeapon.currentBullet < machineWeapon.bullets.Count - 1)
                {
                    machineWeapon.currentBullet += 1;
                }
                else
                {
                    machineWeapon.currentBullet = 0;
                }
            }

            if (!pv.isMine)
                return;

            RaycastHit hit;
            if (Physics.Raycast(machineWeapon.leftFirePoint.position, machineWeapon.leftFirePoint.TransformDirection(Vector3.forward), out hit, Mathf.Infinity))
            {
                MachineGunHit(hit.point);
            }
        }
    }

    /// <summary>
    /// Damages every collider tagged as a soldier hitbox, tank, plane or turret within
    /// GameSettings.plane_bullet_explode_range of the hit point. Each collider is handled
    /// separately, so a vehicle with several tagged colliders in range takes damage once per
    /// collider. For soldier hitboxes the returned bool is inverted before being OR-ed into
    /// hitEntity; for vehicles it is used as is.
    /// </summary>
    void MachineGunHit(Vector3 hitPoint)
    {
        Collider[] cols;
        cols = Physics.OverlapSphere(hitPoint, GameSettings.plane_bullet_explode_range);
        bool hitEntity = false;
        bool playEffect = true;

        foreach (Collider col in cols)
        {
            if (col.tag == "BombHitbox")
            {
                hitEntity |= !col.GetComponent<SoldierHitBox>().TakeDamageFromSoldier(mg_damage, pv.viewID, true);
                // A soldier hitbox in range suppresses the metal hit sound, but the hit crosshair
                // still shows.
                playEffect = false;
            }
            else if (col.tag == "Tank")
            {
                hitEntity |= col.GetComponentInParent<VehicleHitBox>().TakeDamage(mg_damage, pv.viewID);
            }
            else if (col.tag == "Plane")
            {
                hitEntity |= col.GetComponentInParent<VehicleHitBox>().TakeDamage(mg_damage, pv.viewID);
            }
            else if (col.tag == "Turret")
            {
                hitEntity |= col.GetComponentInParent<VehicleHitBox>().TakeDamage(mg_damage, pv.viewID);
            }
        }

        if (hitEntity)
        {
            if (playEffect)
            {
                // Restarting cancels any pending sound, so hits closer than 0.05 s apart give one
                // sound, 0.05 s after the last hit.
                StopCoroutine("HitSfx");
                StartCoroutine("HitSfx");
            }

            HitCrosshairProcess();
        }
    }

    IEnumerator HitSfx()
    {
        yield return new WaitForSeconds(0.05f);
        HitSoundEffects.MetalHitSound();
    }

    /// <summary>
    /// Runs on every client, and each client spawns its own bomb. Only the owner plays the release
    /// sound and calls SetBomb with its view ID and damage.
    /// </summary>
    [PunRPC]
    public void Bombardment()
    {
        if (isBigBomber)
        {
            StartCoroutine("BigBomberProcess");
        }
        else
        {
            GameObject pb = Instantiate(bombWeapon.bomb, bombWeapon.bombSpawnPoint.position, bombWeapon.bombSpawnPoint.rotation);

            if (pv.isMine)
            {
                bombWeapon.bombSource.PlayOneShot(bombWeapon.bombReleaseMetalSFXS[Random.Range(0, bombWeapon.bombReleaseMetalSFXS.Count)]);
                pb.GetComponent<PlaneBomb>().SetBomb(true, pv.viewID, this, bomb_damage);
            }
        }
    }

    IEnumerator BigBomberProcess()
    {
        // Drops five bombs 0.1 s apart, so the last falls 0.4 s after the first.
        for (int i = 0; i < 5; i++)
        {
            GameObject pb = Instantiate(bombWeapon.bomb, bombWeapon.bombSpawnPoint.position, bombWeapon.bombSpawnPoint.rotation);

            if (pv.isMine)
            {
                bombWeapon.bombSource.PlayOneShot(bombWeapon.bombReleaseMetalSFXS[Random.Range(0, bombWeapon.bombReleaseMetalSFXS.Count)]);
                pb.GetComponent<PlaneBomb>().SetBomb(true, pv.viewID, this, bomb_damage);
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Both directions are gated on pn.isUsing, and the single bool written here is read back in
    /// the same position.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (pn.isUsing)
        {
            if (stream.isWriting)
            {
                stream.SendNext(isShooting);
            }
            else
            {
                isShooting = (bool)stream.ReceiveNext();
            }
        }
    }

    /// <summary>
    /// Restarting replays the tween and keeps the hit crosshair visible until one second after the
    /// most recent hit.
    /// </summary>
    public void HitCrosshairProcess()
    {
        StopCoroutine("CrosshairProcessing");
        StartCoroutine("CrosshairProcessing");
    }

    IEnumerator CrosshairProcessing()
    {
        img_hitCrosshair.enabled = true;
        tw_hitCrosshair.DORestart();
        tw_hitCrosshair.DOPlay();
        yield return new WaitForSeconds(1);
        img_hitCrosshair.enabled = false;
    }
}
