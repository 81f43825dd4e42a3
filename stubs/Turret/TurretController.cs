// Stand-in for the turret kit's aiming controller; only enabled is used. Its own aiming is not rebuilt.
using UnityEngine;

public class TurretController : MonoBehaviour { }
