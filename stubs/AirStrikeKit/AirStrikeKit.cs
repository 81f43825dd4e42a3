// Stand-in for the AirStrikeKit asset kit: the flight and plane control components with the members
// this project sets. The kit's own flying is not rebuilt.
using UnityEngine;

namespace AirStrikeKit
{
    public class FlightSystem : MonoBehaviour
    {
        public float Speed;
        public float SpeedMax;
        public float RotationSpeed;
    }

    public class PlaneController : MonoBehaviour { }
}
