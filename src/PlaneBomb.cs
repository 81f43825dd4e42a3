using UnityEngine;

/// <summary>
/// A bomb dropped by a plane: it goes off on its first collision. Every client's copy shows the
/// explosion; only the pilot's copy, set by SetBomb, deals the damage.
/// </summary>
public class PlaneBomb : MonoBehaviour
{
    public GameObject explosionPrefab;
    public float radius = 10f;
    bool isMine;
    int planeViewID;
    PlaneWeapons planeWeapons;
    int damage;

    public void SetBomb(bool _isMine, int _planeViewID, PlaneWeapons _planeWeapons, int _damage)
    {
        isMine = _isMine;
        planeViewID = _planeViewID;
        planeWeapons = _planeWeapons;
        damage = _damage;
    }

    void OnCollisionEnter(Collision col)
    {
        Instantiate(explosionPrefab, transform.position, Quaternion.Euler(-90f, 0, 0));
        if (isMine && GrenadeBase.Explosion(transform.position, radius, damage, planeViewID))
        {
            planeWeapons.HitCrosshairProcess();
        }
        Destroy(gameObject);
    }
}
