using UnityEngine;

/// <summary>
/// Where the hands hold the weapon shown to other players; the animator's IK reads these targets.
/// </summary>
public class IKHandler : MonoBehaviour
{
    public Transform rightHandTarget;
    public Transform leftHandTarget;
}
