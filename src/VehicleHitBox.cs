using UnityEngine;

public class VehicleHitBox : MonoBehaviour
{
    public VehicleHealth vehicleHealth;

    /// <summary>
    /// Sends the damage to every client unless the vehicle is of the local player's team; says
    /// whether it did, for the hit marker.
    /// </summary>
    public bool TakeDamage(int damage, int attackerViewID)
    {
        if (vehicleHealth.vehicleTeam == DeploymentManager.myTeam.name)
        {
            return false;
        }
        vehicleHealth.pv.RPC("TakeDamage", PhotonTargets.All, damage, attackerViewID);
        return true;
    }
}
