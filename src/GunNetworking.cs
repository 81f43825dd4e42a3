using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gun other players see in the soldier's hands.
/// </summary>
public class GunNetworking : MonoBehaviour
{
    public List<GameObject> guns;

    public void ChangeWeapon(string weaponName)
    {
        foreach (GameObject gun in guns)
        {
            gun.SetActive(gun.name == weaponName);
        }
    }
}
