/*
 * Turns a hit on one body part into damage for its player. Hits on teammates are refused, and the
 * method returns true for them. Other hits are scaled and sent to every client as a TakeDamage
 * RPC.
 */
using UnityEngine;

public class SoldierHitBox : MonoBehaviour {

    public PlayerHealth ph;

    public float damageMultiplier;

    public bool TakeDamageFromSoldier(int damage, int attackerID, bool isBomb)
    {
        bool isHeadShot = false;

        if (!IsMyFriend())
        {
            if(isBomb)
                isHeadShot = false;
            else if (damageMultiplier == 3)
                isHeadShot = true;
            else
                isHeadShot = false;


            float damageFinal = damage * damageMultiplier;
            int damageInt = Mathf.RoundToInt(damageFinal);

            if (ph.health >= 0)
                ph.pv.RPC("TakeDamage", PhotonTargets.All, damageInt, attackerID, isHeadShot);


            return false;
        }
        else
            return true;
    }

    public bool IsMyFriend()
    {
        return (DeploymentManager.myTeam.name == ph.playerTeam);
    }

}
