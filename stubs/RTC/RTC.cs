// Stand-in for the RTC tank kit's tank and gun controllers, with the members this project sets and
// reads. The kit's own driving and firing are not rebuilt.
using UnityEngine;

public class RTC_TankController : MonoBehaviour
{
    public float speed;
    public float maxSpeed;
    public float engineTorque;
    public AudioSource engineRunningAudio;
}

public class RTC_TankGunController : MonoBehaviour
{
    public int damage;
    public float reloadTime;
}
