/*
 * Holds the per-level stat tables for one unit in the upgrade menu and shows the unit's saved
 * level. StartSetUnit reads the level from encrypted prefs under nameEncryptPref, first creating
 * it as 1 if it is missing. It passes that level to SetLevel, which switches helmets, level items
 * and stars. Select then shows either the axis model or the allied model.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UpgradableUnit : MonoBehaviour
{
    [SerializeField]
    List<GameObject> level3items , level6items;


    [SerializeField]
    List<GameObject> firstHelmets;

    [SerializeField]
    List<GameObject> secondHelmets;

    [System.Serializable]
    public class TankUpgrades
    {
        public string name;
        public float tank_damage, health, moveSpeed, cooldown;
        public int upgradePrice;
    }
    [System.Serializable]
    public class PlaneUpgrades
    {
        public string name;
        public float bombardment_damage, machinegun_damage, health, moveSpeed, bombardment_cooldown;
        public int upgradePrice;

    }
    [System.Serializable]
    public class SoldierUpgrades
    {
        public string name;
        public float damage, health, moveSpeed;
        public int upgradePrice;

    }
    public string nameEncryptPref;
    public enum UnitType { tank,soldier,plane};

    public UnitType unitType;
    public List<TankUpgrades> tankUpgrades;
    public List<PlaneUpgrades> planeUpgrades;
    public List<SoldierUpgrades> soldierUpgrades;

    public List<GameObject> upgradeStars;

    public GameObject axisModel, alliedModel;
    public GameObject unitSelectedImage;

    public int currentlevel;

    /// <summary>
    /// Apart from the helmets, SetLevel only switches objects on, so lowering the level does not
    /// hide stars or items that are already shown.
    /// </summary>
    public void SetLevel(int level) {
        currentlevel = level;
        // Levels 3 to 5 swap the first helmets for the level-3 items; level 6 adds the level-6
        // items and hides both helmet sets; any other level shows the first helmets.
        if (level == 3 || level == 4 || level == 5)
        {
            foreach (GameObject go in firstHelmets)
            {
                go.SetActive(false);
            }

            foreach (GameObject go in level3items)
            {
                go.SetActive(true);
            }
        }
        else if (level == 6)
        {
            foreach (GameObject go in level3items)
            {
                go.SetActive(true);
            }
            foreach (GameObject go in level6items)
            {
                go.SetActive(true);
            }
            foreach (GameObject go in firstHelmets)
            {
                go.SetActive(false);
            }
            foreach (GameObject go in secondHelmets)
            {
                go.SetActive(false);
            }
        }
        else
        {
            foreach (GameObject go in firstHelmets)
            {
                go.SetActive(true);
            }
        }




        // Turns on the first level stars; for example, level 4 lights stars 0 to 3, so
        // upgradeStars needs at least that many entries.
        for (int i = 0; i < level; i++) {
            upgradeStars[i].SetActive(true);
        }
    }

    public void StartSetUnit()
    {
        // Called before any encrypted pref is read or written in this method.
        GameSettings.SetKeys();
        if (!EncryptedPlayerPrefs.HasKey(nameEncryptPref))
        {
            EncryptedPlayerPrefs.SetInt(nameEncryptPref, 1);
        }

        // Both models stay hidden until Select picks one.
        axisModel.SetActive(false);
        alliedModel.SetActive(false);
        currentlevel = EncryptedPlayerPrefs.GetInt(nameEncryptPref);
        SetLevel(currentlevel);
    }

    public void Select(bool _isAxis) {
        unitSelectedImage.SetActive(true);
        axisModel.SetActive(_isAxis);
        alliedModel.SetActive(!_isAxis);
    }
}
