/*
 * Toggles a sniper scope view: each act_Scope call flips the state, showing the sniper screen and
 * hiding the listed scope objects while scoping, and the reverse afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public class SniperManager : MonoBehaviour
{

    public GameObject sniperScreen;
    public List<GameObject> scopeObjects;

    private bool isScoping;

    public void act_Scope()
    {
        isScoping = !isScoping;

        sniperScreen.SetActive(isScoping);

        foreach(GameObject o in scopeObjects){
            o.SetActive(!isScoping);
        }

    }

    public void ActivateSniperWeapon()
    {
    }
    public void DisableSniperWeapon()
    {
    }
}
