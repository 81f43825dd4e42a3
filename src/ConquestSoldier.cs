using UnityEngine;

/// <summary>
/// Marks what the conquest flags count: a soldier, or a tank while it is driven. Only enabled
/// ones with a team count.
/// </summary>
public class ConquestSoldier : MonoBehaviour
{
    public string teamName;
}
