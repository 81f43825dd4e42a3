// Stand-in for the CoverShooter asset kit: its character, controller, camera, input, inventory and gun
// components with the members this project calls. The kit's own moving, aiming and firing are not
// rebuilt: the fields keep what the scripts set, the controller keeps the weapon last equipped and
// counts reloads, and the other calls do nothing.
using UnityEngine;

namespace CoverShooter
{
    public enum WeaponType { Pistol, Rifle, Shotgun, Sniper }

    public enum AIStartMode { patrol, searchPosition, investigate }

    public class Actor : MonoBehaviour { }

    public class CharacterMotor : MonoBehaviour
    {
        public bool IsAlive = true;
        public float Speed = 1f;
        public float MoveMultiplier = 1f;

        public void InputPossibleImmediateTurn() { }
        public void SetBodyTarget(Vector3 value) { }
        public void SetAimTarget(Vector3 value) { }
    }

    public struct WeaponDescription
    {
        public GameObject RightItem;
    }

    public class CharacterInventory : MonoBehaviour
    {
        public WeaponDescription[] Weapons = new WeaponDescription[0];
    }

    public class ThirdPersonController : MonoBehaviour
    {
        public Vector3 BodyTargetInput;
        public bool ZoomInput;
        public bool ScopeInput;
        /// <summary>The weapon last equipped; none after InputUnequip.</summary>
        public WeaponDescription equipped;
        public int reloads;

        public void InputUnequip() { equipped = new WeaponDescription(); }
        public void InputEquip(WeaponDescription weapon) { equipped = weapon; }
        public void InputReload() { reloads++; }
    }

    public class ThirdPersonCamera : MonoBehaviour { }

    public class ThirdPersonInput : MonoBehaviour
    {
        public bool hasSniper;
    }

    public class BaseGun : MonoBehaviour
    {
        public WeaponType Type;
    }

    public class Gun : BaseGun
    {
        public int BulletInventory;
        public int MaxBullet;
    }
}
