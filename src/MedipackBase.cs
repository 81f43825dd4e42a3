using UnityEngine;

/// <summary>
/// A thrown medipack. Its zone, a trigger tagged MedipackEffect, heals the soldiers that stay in it.
/// </summary>
public class MedipackBase : MonoBehaviour
{
    public Rigidbody rigid;
    public PhotonView pv;
    public GameObject zone;

    [PunRPC]
    public void SetMedipack()
    {
        zone.SetActive(true);
    }
}
