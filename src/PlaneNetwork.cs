/*
 * Lets the local player take and leave control of a networked plane and keeps every client's
 * record of who is driving in step. EnterPlane and ExitPlane run on the local client and switch
 * physics, controllers, camera and HUD. They then send buffered RPCs, so EnterPlaneRPC and
 * ExitPlaneRPC also run on clients that join later. While the plane is in use, the master client
 * checks every few seconds whether the driver object still exists, and once it is gone it explodes
 * and destroys the plane over the network.
 */
using UnityEngine;
using AirStrikeKit;
using System.Collections;
using System.Linq;
using Photon;
using HWRWeaponSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlaneNetwork : Photon.MonoBehaviour
{

    public Rigidbody myRigid;

    public PlaneController planeController;

    public FlightSystem flightSystem;
    public WeaponController weaponController;

    public bool isUsing = false;
    public GameObject planeCamera;
    public PlayerVehicleManager currentDriver;
    public Transform spawnPoint;

    public AudioSource runningSound;
    public GameObject planeUI;
    /// <summary>
    /// Seconds between the master client's driver checks; currentCheckTimer counts up to this value
    /// and then resets to zero.
    /// </summary>
    private float checkTimer = 3f;
    private float currentCheckTimer;
    public VehicleHealth vehicleHealth;
    public Image rankImage;
    public RepairingSystem rs;
    [PunRPC]
    public void EnterPlaneRPC(int viewID, int level)
    {
        isUsing = true;
        // PhotonView.Find returns null for an unknown id, which leaves currentDriver null; the
        // master's check in Update then treats the plane as abandoned.
        PhotonView driverView = PhotonView.Find(viewID);
        currentDriver = driverView != null ? driverView.GetComponent<PlayerVehicleManager>() : null;
        LevelingManager levelingManager = WorldManager.worldTransform.GetComponent<LevelingManager>();
        // A level outside the levels list leaves the previous rank icon in place instead of
        // throwing.
        if (level >= 0 && level < levelingManager.levels.Count())
        {
            rankImage.sprite = levelingManager.levels[level].rank.icon;
        }
    }
    [PunRPC]
    public void ExitPlaneRPC()
    {
        isUsing = false;
        // Only the owning client ejects and moves the driver; the cleanup after this block runs on
        // every client.
        if (photonView.isMine)
        {
            int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
            currentDriver.GetComponent<PhotonView>().RPC("OpenParachute", PhotonTargets.All);
            currentDriver.GetComponent<PhotonView>().RPC("SetRankImage", PhotonTargets.All, level);
            currentDriver.currentDriveTimer = 0;
            currentDriver.transform.position = spawnPoint.position;
            currentDriver.ExitPlane();
        }
        vehicleHealth.DisableHealthBar();
        currentDriver = null;
        runningSound.volume = 0;
        vehicleHealth.ExplodeExitPlane();
    }
    public void EnterPlane(int viewID)
    {
        ScoreHudManager.myVehicle = "plane";
        myRigid.useGravity = true;
        myRigid.isKinematic = false;
        planeController.enabled = true;
        flightSystem.enabled = true;
        weaponController.enabled = true;
        planeCamera.SetActive(true);
        ScoreManager.SetNewUI(planeUI);
        // Both the plane's view and the controller's view move to this client, so
        // photonView.isMine holds here when ExitPlaneRPC later arrives.
        photonView.TransferOwnership(PhotonNetwork.player);
        planeController.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.player);
        int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
        photonView.RPC("EnterPlaneRPC", PhotonTargets.AllBuffered, viewID, level);
    }
    public void ExitPlane()
    {
        // Runs only while this client's plane controller is enabled and no repair is in progress;
        // otherwise the key press does nothing.
        if (planeController.enabled && !rs.isRepairing)
        {
            ScoreHudManager.myVehicle = "soldier";
            myRigid.useGravity = false;
            myRigid.isKinematic = true;
            planeController.enabled = false;
            flightSystem.enabled = false;
            weaponController.enabled = false;
            planeCamera.SetActive(false);
            planeUI.SetActive(false);
            ScoreManager.SetNewUI(currentDriver.soldierUI);
            photonView.RPC("ExitPlaneRPC", PhotonTargets.AllBuffered);
            WorldManager.img_vignette.color = WorldManager.vignetteBlack;
        }

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            ExitPlane();
        }
        // With checkTimer at 3, the driver is checked roughly every three seconds; the frames in
        // between only add Time.deltaTime.
        if (PhotonNetwork.isMasterClient && isUsing)
        {
            if (currentCheckTimer < checkTimer)
            {
                currentCheckTimer += Time.deltaTime;
            }
            else
            {
                currentCheckTimer = 0;
                
                // Unity's overloaded bool check also fails for a destroyed driver object, so a
                // driver whose object was removed is caught here.
                if (!currentDriver)
                {
                    photonView.RPC("SpawnExplosion", PhotonTargets.All);
                    isUsing = false;
                    // An owner id of 0 hands the view back to the scene instead of to a player.
                    photonView.TransferOwnership(0);
                    currentDriver = null;
                    vehicleHealth.worldHealthUI.SetActive(false);
                    // Started by name, so renaming WaitForDestroy would stop the coroutine from
                    // starting.
                    StartCoroutine("WaitForDestroy");

                }
                else
                {
                    print("sürücü burada");
                }
            }
        }
    }
    [PunRPC]
    public void SpawnExplosion()
    {
        // Each client spawns its own effect, rotated -90 degrees on X, because the RPC targets all
        // clients.
        Instantiate(vehicleHealth.destroyFX, transform.position, Quaternion.Euler(new Vector3(-90, 0, 0)));
    }

    IEnumerator WaitForDestroy()
    {
        yield return new WaitForSeconds(0.2f);
        PhotonNetwork.Destroy(gameObject);

    }
}
