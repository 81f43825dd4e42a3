using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The soldier's side of the vehicles. It keeps the tank or turret whose enter trigger the soldier
/// stands in; entering hands the soldier over to the vehicle (body, controls, UI and camera hidden)
/// and leaving gives them back.
/// </summary>
public class PlayerVehicleManager : MonoBehaviour
{
    public string myTeam;
    public GameObject soldierUI;
    /// <summary>Time since the soldier last left a vehicle; the vehicles reset it.</summary>
    public float currentDriveTimer;
    public float enterCooldown = 2f;
    public PlayerNetwork playerNetwork;
    public PlayerHealth playerHealth;
    public GameObject body;
    public List<Behaviour> controls;
    public GameObject parachute;
    public Image img_rank;
    public GameObject btn_enterVehicle;
    TankNetwork nearTank;
    TurretNetwork nearTurret;

    void Update()
    {
        currentDriveTimer += Time.deltaTime;
        btn_enterVehicle.SetActive(nearTank || nearTurret);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInParent<TankNetwork>())
        {
            nearTank = other.GetComponentInParent<TankNetwork>();
        }
        if (other.GetComponentInParent<TurretNetwork>())
        {
            nearTurret = other.GetComponentInParent<TurretNetwork>();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.GetComponentInParent<TankNetwork>() == nearTank)
        {
            nearTank = null;
        }
        if (other.GetComponentInParent<TurretNetwork>() == nearTurret)
        {
            nearTurret = null;
        }
    }

    public void act_EnterVehicle()
    {
        if (currentDriveTimer < enterCooldown)
        {
            return;
        }
        int viewID = playerNetwork.photonView.viewID;
        if (nearTank && !nearTank.isUsing)
        {
            nearTank.GetComponent<SetupTankStats>().SetupMyTank();
            nearTank.EnterTank(viewID);
            Enter(nearTank.tankCamera, nearTank.vehicleHealth);
        }
        else if (nearTurret && !nearTurret.isUsing)
        {
            nearTurret.EnterTurret(viewID);
            Enter(nearTurret.turretCamera, nearTurret.vehicleHealth);
        }
    }

    public void EnterPlane(PlaneNetwork plane)
    {
        plane.GetComponent<SetupPlaneStats>().SetupMyPlane();
        plane.EnterPlane(playerNetwork.photonView.viewID);
        Enter(plane.planeCamera, plane.vehicleHealth);
    }

    void Enter(GameObject vehicleCamera, VehicleHealth vehicleHealth)
    {
        body.SetActive(false);
        foreach (Behaviour control in controls)
        {
            control.enabled = false;
        }
        soldierUI.SetActive(false);
        WorldManager.btn_suicide.SetActive(false);
        playerHealth.playerCam.SetActive(false);
        WorldManager.currentCamera = vehicleCamera.transform;
        vehicleHealth.pv.RPC("SetHealthBar", PhotonTargets.AllBuffered, myTeam);
    }

    public void ExitPlane()
    {
        ExitVehicle("Plane");
    }

    /// <summary>
    /// The vehicle has already shown the soldier UI again; this gives back the body, the controls
    /// and the camera.
    /// </summary>
    public void ExitVehicle(string vehicle)
    {
        print("Exit " + vehicle);
        body.SetActive(true);
        foreach (Behaviour control in controls)
        {
            control.enabled = true;
        }
        playerHealth.playerCam.SetActive(true);
        WorldManager.currentCamera = playerHealth.playerCam.transform;
    }

    [PunRPC]
    public void OpenParachute()
    {
        parachute.SetActive(true);
    }

    /// <summary>
    /// A level outside the configured list keeps the previous rank icon, as the vehicles do.
    /// </summary>
    [PunRPC]
    public void SetRankImage(int level)
    {
        LevelingManager levelingManager = WorldManager.worldTransform.GetComponent<LevelingManager>();
        if (level >= 0 && level < levelingManager.levels.Count)
        {
            img_rank.sprite = levelingManager.levels[level].rank.icon;
        }
    }
}
