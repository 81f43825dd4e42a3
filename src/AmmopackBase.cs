using UnityEngine;

/// <summary>
/// A thrown ammopack. Its zone, a trigger tagged AmmopackEffect, refills the guns of the soldiers
/// that stay in it.
/// </summary>
public class AmmopackBase : MonoBehaviour
{
    public Rigidbody rigid;
    public PhotonView pv;
    public GameObject zone;

    [PunRPC]
    public void SetAmmopack()
    {
        zone.SetActive(true);
    }
}
