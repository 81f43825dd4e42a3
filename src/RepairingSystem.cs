/*
 * Lets the local player repair a vehicle with the Y key, at most once per four-second cooldown.
 * Update advances the cooldown timer, and act_Repair starts the Repair coroutine only once the
 * timer has reached repairingTime. Repair resets the timer, plays ticks and a fill animation for
 * four seconds, adds 10% of maximum health capped at the maximum, and broadcasts the result
 * through the vehicle's SyncHealth RPC.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RepairingSystem : MonoBehaviour
{
    public static float repairingAmount = 25f;
    public VehicleHealth vehicleHealth;
    public DOTweenAnimation dotween_RepairIcon;
    public Image img_Fill;
    public Color repairColor;
    public Color standartColor;
    float repairingTime = 4;
    /// <summary>
    /// Starts equal to repairingTime so the first repair is available at once.
    /// </summary>
    float currentRepairingTime = 4;
    public bool isRepairing = false;
    AudioSource repairSource = null;
    public List<AudioClip> repairClips;
    
    void Update()
    {
        if (currentRepairingTime < repairingTime)
        {
            currentRepairingTime += Time.deltaTime;
        }


        if (Input.GetKeyDown(KeyCode.Y))
        {
            act_Repair();
        }
    }

    public void act_Repair()
    {
        if (currentRepairingTime >= repairingTime)
        {
            StartCoroutine("Repair");
            print("TEST");
        }

    }


    IEnumerator Repair()
    {
        isRepairing = true;
        if (!repairSource)
        {
            // Looked up once as the fourth child of the world transform, then cached.
            repairSource = WorldManager.worldTransform.GetChild(3).GetComponent<AudioSource>();
        }

        currentRepairingTime = 0;
        
        dotween_RepairIcon.DOPlay();
        img_Fill.fillAmount = 0;
        
        img_Fill.DOFillAmount(1, repairingTime);
        // repairingTime*2 gives 8 ticks half a second apart, lasting as long as the four-second
        // fill.
        for (int i = 0; i < repairingTime*2; i++)
        {
            repairSource.PlayOneShot(repairClips[0]);
            yield return new WaitForSeconds(0.5f);
        }
        repairSource.PlayOneShot(repairClips[1]);

        dotween_RepairIcon.DORestart();
        dotween_RepairIcon.DOPause();


        // Example: health 400 heals 40, so currentHealth 380 would reach 420 and is capped at 400.
        float healingAmount = vehicleHealth.health * 0.1f;
        int tmpHealth = vehicleHealth.currentHealth + Mathf.RoundToInt(healingAmount);

        if (tmpHealth >= vehicleHealth.health)
        {
            vehicleHealth.currentHealth = vehicleHealth.health;
        }
        else
        {
            vehicleHealth.currentHealth = tmpHealth;
        }
        vehicleHealth.pv.RPC("SyncHealth", PhotonTargets.All, vehicleHealth.currentHealth);
        
        Image img_bar = vehicleHealth.myHealthBar.GetComponent<Image>();
        img_bar.DOColor(repairColor, 0.2f);
        yield return new WaitForSeconds(0.2f);
        img_bar.DOColor(standartColor, 0.2f);
        isRepairing = false;

    }
}
