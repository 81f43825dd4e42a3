// Stand-in for the HWRWeaponSystem asset kit's WeaponController; only enabled is used. Its own firing
// is not rebuilt.
using UnityEngine;

namespace HWRWeaponSystem
{
    public class WeaponController : MonoBehaviour { }
}
