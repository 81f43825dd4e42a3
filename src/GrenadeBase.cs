using System.Collections;
using UnityEngine;

/// <summary>
/// A thrown grenade or anti-tank grenade. Every client's copy goes off after its fuse and shows the
/// explosion; only the thrower's copy, set by SetGrenade, deals the damage.
/// </summary>
public class GrenadeBase : MonoBehaviour
{
    public GameObject explosionPrefab;
    public float fuseTime = 3f;
    public float radius = 5f;
    public float throwSpeed = 300f;
    bool isMine;
    int soldierViewID;
    PlayerInventory soldierInventory;
    int damage;

    void Start()
    {
        GetComponent<Rigidbody>().AddForce(transform.forward * throwSpeed);
        StartCoroutine("Fuse");
    }

    public void SetGrenade(bool _isMine, int _soldierView, PlayerInventory _soldierInventory, int _damage)
    {
        isMine = _isMine;
        soldierViewID = _soldierView;
        soldierInventory = _soldierInventory;
        damage = _damage;
    }

    IEnumerator Fuse()
    {
        yield return new WaitForSeconds(fuseTime);
        Instantiate(explosionPrefab, transform.position, Quaternion.Euler(-90f, 0, 0));
        if (isMine && Explosion(transform.position, radius, damage, soldierViewID))
        {
            soldierInventory.HitCrosshairProcess();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Damages the soldiers and vehicles within the radius, as MineBase.Explosion does, and says
    /// whether any of them took the damage.
    /// </summary>
    public static bool Explosion(Vector3 position, float radius, int damage, int attackerViewID)
    {
        bool damageDone = false;
        foreach (Collider col in Physics.OverlapSphere(position, radius))
        {
            if (col.tag == "BombHitbox")
            {
                damageDone |= !col.GetComponent<SoldierHitBox>().TakeDamageFromSoldier(damage, attackerViewID, true);
            }
            else if (col.tag == "Tank" || col.tag == "Plane" || col.tag == "Turret")
            {
                damageDone |= col.GetComponentInParent<VehicleHitBox>().TakeDamage(damage, attackerViewID);
            }
        }
        return damageDone;
    }
}
