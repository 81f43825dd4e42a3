/*
 * Damages soldiers that an occupied, running tank drives into, using a trigger whose local
 * rotation is reset to zero every frame.
 */
using UnityEngine;

public class TankHitSoldier : MonoBehaviour
{
    [SerializeField]
    private PhotonView pv;
    [SerializeField]
    private TankNetwork tn;

    void Update()
    {
        transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    private void OnTriggerEnter(Collider col)
    {
        print("111Tag=" + col.tag);
        if (col.tag == "BombHitbox" || col.tag == "HitBox")
        {
            print("RunningSoundVolume" + tn.runningSound.volume + " isUsing=" + tn.isUsing);
            // Damage needs the running sound louder than 0.5 and the tank in use, so a quiet or
            // unused tank hurts no one.
            if (tn.runningSound.volume > 0.5f && tn.isUsing)
            {
                SoldierHitBox shb = col.GetComponent<SoldierHitBox>();

                if (shb.ph.isDead == false)
                {
                    shb.TakeDamageFromSoldier(GameSettings.tank_heavy_damage, pv.viewID, true);
                }
                print("didnt take damage");
            }
        }
    }
}
