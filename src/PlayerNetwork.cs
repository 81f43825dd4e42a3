/// <summary>
/// The soldier's network identity; vehicles read its photonView to name their driver.
/// </summary>
public class PlayerNetwork : Photon.MonoBehaviour
{
}
