/*
 * Fills the upgrade screen for a plane, tank or soldier from that unit's per-level stat list. Each
 * Show method turns on one stats screen and scales each current-level bar's width by the stat
 * value at list index level - 1. Below the top level it also scales a second bar from index level,
 * shows the next price, and colours the upgrade button by whether upgradeManager.totalWarSupply
 * covers that price. At level 6, the highest, the next bars, the button and the cost are hidden.
 * The three methods follow the same steps with different stats.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeStatsManager : MonoBehaviour {

    [System.Serializable]
    public class UpgradeStat {
        public RectTransform nextLevel;
        public RectTransform currentLevel;
    }

    /// <summary>
    /// increaseColor tints the next-level bars for stats that grow; decreaseColor tints the current
    /// cooldown bar.
    /// </summary>
    public Color currentColor, increaseColor, decreaseColor;

    /// <summary>
    /// Upgrade button colours: the first when totalWarSupply covers the next price, the second when
    /// it does not.
    /// </summary>
    public Color upgradeGreenColor, notEnoughWarSupplyColor;

    public GameObject soldierStatsScreen, tankStatsScreen, planeStatsScreen;

    public UpgradeStat plane_bombardment_damage, plane_machinegun_damage, plane_health, plane_movespeed, plane_cooldown;
    
    public UpgradeStat tank_damage, tank_health, tank_movespeed, tank_cooldown;

    public UpgradeStat soldier_damage, soldier_health, soldier_moveSpeed;

    public GameObject btn_Upgrade,nextCostParent;

    public Image img_Upgrade;

    public Text txt_currentLevel, txt_nextLevel, txt_upgradeCost,txt_unitName;

    public UpgradeManager upgradeManager;

    /// <summary>
    /// level is 1-based, and pus needs index level - 1, plus index level when level is below 6; for
    /// example, level 2 reads pus[1] as current and pus[2] as next, and the labels read "Level 2"
    /// and "Level 3".
    /// </summary>
    public void ShowPlaneStats(int level  , List<UpgradableUnit.PlaneUpgrades> pus ) {
        soldierStatsScreen.SetActive(false);
        tankStatsScreen.SetActive(false);
        planeStatsScreen.SetActive(true);

        UpgradableUnit.PlaneUpgrades current = pus[level-1];

        txt_unitName.text = current.name;

        // Only x is scaled, so a stat value of 0.5 draws the bar at half its designed width.
        Vector3 bdVec = new Vector3(current.bombardment_damage, 1, 1);
        plane_bombardment_damage.currentLevel.localScale = bdVec;

        Vector3 mgVec = new Vector3(current.machinegun_damage, 1, 1);
        plane_machinegun_damage.currentLevel.localScale = mgVec;

        Vector3 hVec = new Vector3(current.health, 1, 1);
        plane_health.currentLevel.localScale = hVec;

        Vector3 msVec = new Vector3(current.moveSpeed, 1, 1);
        plane_movespeed.currentLevel.localScale = msVec;

        Vector3 cVec = new Vector3(current.bombardment_cooldown, 1, 1);
        plane_cooldown.currentLevel.localScale = cVec;
        // The current cooldown bar is tinted decreaseColor, then set back to white when level is
        // 6.
        plane_cooldown.currentLevel.GetComponent<Image>().color = decreaseColor;


        // Set before the branch, so the labels change even for a level above 6.
        txt_nextLevel.text = "Level " + (level + 1);
        txt_currentLevel.text = "Level " + (level);

        // Levels above 6 match neither branch, which leaves the button and next bars as the
        // previous call set them.
        if (level == 6)
        {
            btn_Upgrade.SetActive(false);
            nextCostParent.SetActive(false);

            // Hiding the next bars keeps bars from an earlier, lower level from lingering on
            // screen.
            plane_bombardment_damage.nextLevel.gameObject.SetActive(false);
            plane_machinegun_damage.nextLevel.gameObject.SetActive(false);
            plane_health.nextLevel.gameObject.SetActive(false);
            plane_movespeed.nextLevel.gameObject.SetActive(false);
            plane_cooldown.nextLevel.gameObject.SetActive(false);
            plane_cooldown.currentLevel.GetComponent<Image>().color = Color.white;


        }
        else if (level <= 5)
        {
            // Re-enabled here because an earlier level-6 call may have hid them.
            btn_Upgrade.SetActive(true);
            nextCostParent.SetActive(true);
            // The upgrade button turns green when the supply covers the next level's price.
            if (pus[level].upgradePrice <= upgradeManager.totalWarSupply)
            {
                img_Upgrade.color = upgradeGreenColor;
            }
            else
            {
                img_Upgrade.color = notEnoughWarSupplyColor;
            }
            plane_bombardment_damage.nextLevel.gameObject.SetActive(true);
            plane_machinegun_damage.nextLevel.gameObject.SetActive(true);
            plane_health.nextLevel.gameObject.SetActive(true);
            plane_movespeed.nextLevel.gameObject.SetActive(true);
            plane_cooldown.nextLevel.gameObject.SetActive(true);

            // The same entry whose price was compared above.
            UpgradableUnit.PlaneUpgrades next = pus[level];
            txt_upgradeCost.text = next.upgradePrice.ToString();

            Vector3 nextVecBD = new Vector3(next.bombardment_damage, 1, 1);
            plane_bombardment_damage.nextLevel.localScale = nextVecBD;
            plane_bombardment_damage.nextLevel.GetComponent<Image>().color = increaseColor;

            Vector3 nextVecMG = new Vector3(next.machinegun_damage, 1, 1);
            plane_machinegun_damage.nextLevel.localScale = nextVecMG;
            plane_machinegun_damage.nextLevel.GetComponent<Image>().color = increaseColor;

            Vector3 nextVecH = new Vector3(next.health, 1, 1);
            plane_health.nextLevel.localScale = nextVecH;
            plane_health.nextLevel.GetComponent<Image>().color = increaseColor;

            Vector3 nextVecM = new Vector3(next.moveSpeed, 1, 1);
            plane_movespeed.nextLevel.localScale = nextVecM;
            plane_movespeed.nextLevel.GetComponent<Image>().color = increaseColor;

            Vector3 nextVecC = new Vector3(next.bombardment_cooldown, 1, 1);
            plane_cooldown.nextLevel.localScale = nextVecC;
            // The next cooldown bar stays white rather than taking decreaseColor.
            plane_cooldown.nextLevel.GetComponent<Image>().color = Color.white;
        }
    }

    /// <summary>
    /// Same steps as ShowPlaneStats with four tank stats; tus needs index level - 1, plus index
    /// level below level 6, so level 5 reads tus[4] and tus[5].
    /// </summary>
    public void ShowTankStats(int level, List<UpgradableUnit.TankUpgrades> tus)
    {
        soldierStatsScreen.SetActive(false);
        planeStatsScreen.SetActive(false);
        tankStatsScreen.SetActive(true);

        UpgradableUnit.TankUpgrades current = tus[level-1];

        txt_unitName.text = current.name;


        Vector3 dVec = new Vector3(current.tank_damage, 1, 1);
        tank_damage.currentLevel.localScale = dVec;

        Vector3 hVec = new Vector3(current.health, 1, 1);
        tank_health.currentLevel.localScale = hVec;

        Vector3 msVec = new Vector3(current.moveSpeed, 1, 1);
        tank_movespeed.currentLevel.localScale = msVec;

        Vector3 cVec = new Vector3(current.cooldown, 1, 1);
        tank_cooldown.currentLevel.localScale = cVec;
        // The current cooldown bar is shown in decreaseColor and reset to white when level is 6.
        tank_cooldown.currentLevel.GetComponent<Image>().color = decreaseColor;


        txt_nextLevel.text = "Level " + (level + 1);
        txt_currentLevel.text = "Level " + (level);

        // At level 6 the upgrade button and cost are hidden along with all four next bars.
        if (level == 6)
        {
            btn_Upgrade.SetActive(false);
            nextCostParent.SetActive(false);

            tank_damage.nextLevel.gameObject.SetActive(false);
            tank_health.nextLevel.gameObject.SetActive(false);
            tank_movespeed.nextLevel.gameObject.SetActive(false);
            tank_cooldown.nextLevel.gameObject.SetActive(false);
            tank_cooldown.currentLevel.GetComponent<Image>().color = Color.white;


        }
        else if (level <= 5)
        {
            btn_Upgrade.SetActive(true);
            nextCostParent.SetActive(true);
            // Compares the next level's price, tus[level], not the current one; for example, a
            // price of 300 against a supply of 250 gives notEnoughWarSupplyColor.
            if (tus[level].upgradePrice <= upgradeManager.totalWarSupply)
            {
                img_Upgrade.color = upgradeGreenColor;
            }
            else
            {
                img_Upgrade.color = notEnoughWarSupplyColor;
            }
            tank_damage.nextLevel.gameObject.SetActive(true);
            tank_health.nextLevel.gameObject.SetActive(true);
            tank_movespeed.nextLevel.gameObject.SetActive(true);
            tank_cooldown.nextLevel.gameObject.SetActive(true);

            UpgradableUnit.TankUpgrades next = tus[level];
            txt_upgradeCost.text = next.upgradePrice.ToString();

            Vector3 nextVecD = new Vector3(next.tank_damage, 1, 1);
            tank_damage.nextLevel.localScale = nextVecD;
            tank_damage.nextLevel.GetComponent<Image>().color = increaseColor;

            Vector3 nextVecH = new Vector3(next.health, 1, 1);
            tank_health.nextLevel.localScale = nextVecH;
            tank_health.nextLevel.GetComponent<Image>().color = increaseColor;

            Vector3 nextVecM = new Vector3(next.moveSpeed, 1, 1);
            tank_movespeed.nextLevel.localScale = nextVecM;
            tank_movespeed.nextLevel.GetComponent<Image>().color = increaseColor;

            Vector3 nextVecC = new Vector3(next.cooldown, 1, 1);
            tank_cooldown.nextLevel.localScale = nextVecC;
            // As with the plane, the next cooldown bar is white.
            tank_cooldown.nextLevel.GetComponent<Image>().color = Color.white;
        }
    }

    /// <summary>
    /// Same flow for three soldier stats, with no cooldown bar and no colour change on the current
    /// bars; sus needs index level - 1, plus index level below level 6.
    /// </summary>
    public void ShowSoldierStats(int level, List<UpgradableUnit.SoldierUpgrades> sus)
    {
        planeStatsScreen.SetActive(false);
        tankStatsScreen.SetActive(false);
        soldierStatsScreen.SetActive(true);

        // A level of 0 gives index -1, which makes the list indexer throw
        // ArgumentOutOfRangeException.
        UpgradableUnit.SoldierUpgrades current = sus[level-1];

        txt_unitName.text = current.name;
        Vector3 dVec = new Vector3(current.damage, 1, 1);
        soldier_damage.currentLevel.localScale = dVec;

        Vector3 hVec = new Vector3(current.health, 1, 1);
        soldier_health.currentLevel.localScale = hVec;

        Vector3 msVec = new Vector3(current.moveSpeed, 1, 1);
        soldier_moveSpeed.currentLevel.localScale = msVec;



        txt_nextLevel.text = "Level " + (level + 1);
        txt_currentLevel.text = "Level " + (level);

        // Level 6 hides the three next bars along with the button and cost.
        if (level == 6)
        {
            btn_Upgrade.SetActive(false);
            nextCostParent.SetActive(false);

            soldier_damage.nextLevel.gameObject.SetActive(false);
            soldier_health.nextLevel.gameObject.SetActive(false);
            soldier_moveSpeed.nextLevel.gameObject.SetActive(false);
        }
        else if (level <= 5)
        {
            // Shown again in case an earlier level-6 view hid them.
            btn_Upgrade.SetActive(true);
            nextCostParent.SetActive(true);
            // Green when the supply covers the next level's price.
            if (sus[level].upgradePrice <= upgradeManager.totalWarSupply)
            {
                img_Upgrade.color = upgradeGreenColor;
            }
            else
            {
                img_Upgrade.color = notEnoughWarSupplyColor;
            }
            soldier_damage.nextLevel.gameObject.SetActive(true);
            soldier_health.nextLevel.gameObject.SetActive(true);
            soldier_moveSpeed.nextLevel.gameObject.SetActive(true);

            // For example, level 3 shows sus[3], the fourth entry, as the next level, with its
            // upgradePrice as the cost text.
            UpgradableUnit.SoldierUpgrades next = sus[level];
            txt_upgradeCost.text = next.upgradePrice.ToString();

            Vector3 nextVecD = new Vector3(next.damage, 1, 1);
            soldier_damage.nextLevel.localScale = nextVecD;
            soldier_damage.nextLevel.GetComponent<Image>().color = increaseColor;

            Vector3 nextVecH = new Vector3(next.health, 1, 1);
            soldier_health.nextLevel.localScale = nextVecH;
            soldier_health.nextLevel.GetComponent<Image>().color = increaseColor;

            Vector3 nextVecM = new Vector3(next.moveSpeed, 1, 1);
            soldier_moveSpeed.nextLevel.localScale = nextVecM;
            // The current bars keep whatever colour the scene gave them, while every next bar uses
            // increaseColor.
            soldier_moveSpeed.nextLevel.GetComponent<Image>().color = increaseColor;
        }
    }
}
