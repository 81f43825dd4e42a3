/*
 * Runs the unit upgrade menu. Start calls GameSettings.SetKeys, hides the selection graphs,
 * initialises each unit, seeds the stored warSupply with 2000 when absent and shows the balance.
 * Selecting a unit hides every model and graph, selects it with the current faction and refreshes
 * the stats panel. The faction buttons swap the current unit's models. act_Upgrade prices the next
 * level, deducts the price if it is affordable, and saves both the balance and the unit's level.
 * The faction and upgrade actions need currentUnit set first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UpgradeManager : MonoBehaviour
{

    public int totalWarSupply;
    public Text txt_warsupply;
    public List<UpgradableUnit> upgradableUnits;
    public UpgradableUnit currentUnit;
    public List<GameObject> selectedUnityGraphs;
    public bool isAxis = true;
    public UpgradeStatsManager upgradeStatsManager;
    void Start()
    {
        // Called first, before any stored value is read in this method.
        GameSettings.SetKeys();
        foreach (var item in selectedUnityGraphs)
        {
            item.SetActive(false);
        }

        foreach (var item in upgradableUnits)
        {
            item.StartSetUnit();
        }

        if (!EncryptedPlayerPrefs.HasKey("warSupply"))
        {
            EncryptedPlayerPrefs.SetInt("warSupply", 2000);
        }
        totalWarSupply = EncryptedPlayerPrefs.GetInt("warSupply");
        txt_warsupply.text = totalWarSupply.ToString();
    }


    public void act_SelectUnit(int index)
    {
        foreach (var item in upgradableUnits)
        {
            item.alliedModel.SetActive(false);
            item.axisModel.SetActive(false);
        }

        foreach (var item in selectedUnityGraphs)
        {
            item.SetActive(false);
        }

        // index must be within upgradableUnits.
        currentUnit = upgradableUnits[index];
        currentUnit.Select(isAxis);
        ChangeStatsScreen();
    }

    public void act_SelectAxis()
    {
        isAxis = true;
        currentUnit.alliedModel.SetActive(false);
        currentUnit.axisModel.SetActive(true);
    }

    public void act_SelectAllied()
    {
        isAxis = false;
        currentUnit.axisModel.SetActive(false);
        currentUnit.alliedModel.SetActive(true);
    }


    public void act_Upgrade()
    {
        int upgradePrice = 0;
        if (currentUnit.unitType == UpgradableUnit.UnitType.plane)
        {
            // The price is taken at index currentlevel, so currentlevel must be a valid index into
            // the matching list. Any other unit type keeps a price of 0.
            upgradePrice = currentUnit.planeUpgrades[currentUnit.currentlevel].upgradePrice;
        }
        else if (currentUnit.unitType == UpgradableUnit.UnitType.tank)
        {
            upgradePrice = currentUnit.tankUpgrades[currentUnit.currentlevel].upgradePrice;
        }
        else if (currentUnit.unitType == UpgradableUnit.UnitType.soldier)
        {
            upgradePrice = currentUnit.soldierUpgrades[currentUnit.currentlevel].upgradePrice;
        }

        // For example, a balance of 2000 and a price of 500 leaves 1500 stored, and the level is
        // raised by one.
        if (totalWarSupply >= upgradePrice)
        {
            int value = totalWarSupply - upgradePrice;
            EncryptedPlayerPrefs.SetInt("warSupply", value);
            // Read back from storage so the field and the label mirror the saved value.
            totalWarSupply = EncryptedPlayerPrefs.GetInt("warSupply");
            txt_warsupply.text = totalWarSupply.ToString();
            currentUnit.SetLevel(currentUnit.currentlevel + 1);
            // The new level is saved under the unit's own key so it persists across sessions.
            EncryptedPlayerPrefs.SetInt(currentUnit.nameEncryptPref, currentUnit.currentlevel);
            ChangeStatsScreen();
        }


    }

    void ChangeStatsScreen()
    {
        if (currentUnit.unitType == UpgradableUnit.UnitType.plane)
        {
            upgradeStatsManager.ShowPlaneStats(currentUnit.currentlevel, currentUnit.planeUpgrades);
        }
        else if (currentUnit.unitType == UpgradableUnit.UnitType.tank)
        {
            upgradeStatsManager.ShowTankStats(currentUnit.currentlevel, currentUnit.tankUpgrades);
        }
        else if (currentUnit.unitType == UpgradableUnit.UnitType.soldier)
        {
            upgradeStatsManager.ShowSoldierStats(currentUnit.currentlevel, currentUnit.soldierUpgrades);
        }
    }


}
