/*
 * Handles a player taking and leaving a networked turret, and swaps the turret between its working
 * and destroyed models. EnterTurret and ExitTurret run locally and switch the controller, camera
 * and HUD. They then send buffered RPCs, so every client, including later joiners, records the
 * driver and the in-use state. The turret's own view and the two views pvHorizontal and pvVertical
 * always change owner together. The master client checks for the driver and, if the driver is
 * gone, frees the turret without destroying it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TurretNetwork : Photon.MonoBehaviour
{
    public GameObject turretCamera;
    public bool isUsing = false;
    public PlayerVehicleManager currentDriver;

    public Transform spawnPoint;
    public GameObject turretUI;

    private float checkTimer = 3f;
    private float currentCheckTimer;
    public VehicleHealth vehicleHealth;
    public TurretController turretController;
    public GameObject destroyedTurret,workingTurret,shelterTurret;
    public ParticleSystem destroyFX,smokeFX;
    public Image rankImage;
    public RepairingSystem rs;
    /// <summary>
    /// In every transfer below, these two views get the same owner as photonView.
    /// </summary>
    public PhotonView pvHorizontal,pvVertical;

    [PunRPC]
    public void EnterTurretRPC(int viewID, int level)
    {

        isUsing = true;
        print(111111);

        print("turret name=" + gameObject.name);
        PhotonView driverView = PhotonView.Find(viewID);
        // An unknown view id leaves currentDriver null, and the master's check in Update later
        // releases the turret.
        currentDriver = driverView != null ? driverView.GetComponent<PlayerVehicleManager>() : null;
        print(222222);

        LevelingManager levelingManager = WorldManager.worldTransform.GetComponent<LevelingManager>();
        if (level >= 0 && level < levelingManager.levels.Count())
        {
            rankImage.sprite = levelingManager.levels[level].rank.icon;
        }
    }
    [PunRPC]
    public void ExitTurretRPC()
    {
        isUsing = false;
        // Only the owner repositions the driver and calls ExitVehicle; the lines after this block
        // run on every client.
        if (photonView.isMine) {
            int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
            currentDriver.GetComponent<PhotonView>().RPC("SetRankImage", PhotonTargets.All, level);
            currentDriver.currentDriveTimer = 0;
            currentDriver.transform.position = spawnPoint.position;
            currentDriver.ExitVehicle("Turret");
        }
        vehicleHealth.DisableHealthBar();

        currentDriver = null;
        // Owner id 0 returns all three views to the scene.
        photonView.TransferOwnership(0);
        pvHorizontal.TransferOwnership(0);
        pvVertical.TransferOwnership(0);
    }

    [PunRPC]
    public void TurretDestroyed()
    {
        // The shelter's tag flips to "DestroyedTurret" here and back to "Turret" in FixTurret, so
        // code that checks the tag sees the current state.
        shelterTurret.tag = "DestroyedTurret";
        workingTurret.SetActive(false);
        destroyedTurret.SetActive(true);
        // Setting time to zero before Play restarts both effects from their start, even if they
        // are still playing from an earlier destruction.
        destroyFX.time = 0;
        destroyFX.Play();
        smokeFX.time = 0;
        smokeFX.Play();
    }
    [PunRPC]
    public void FixTurret()
    {
        shelterTurret.tag = "Turret";
        destroyedTurret.SetActive(false);
        workingTurret.SetActive(true);
    }

    public void EnterTurret(int viewID)
    {
        ScoreHudManager.myVehicle = "turret";
        turretController.enabled = true;
        turretCamera.SetActive(true);
        // This client becomes owner of all three views, which makes photonView.isMine true here
        // when ExitTurretRPC arrives.
        photonView.TransferOwnership(PhotonNetwork.player);
        pvHorizontal.TransferOwnership(PhotonNetwork.player);
        pvVertical.TransferOwnership(PhotonNetwork.player);
        ScoreManager.SetNewUI(turretUI);
        int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
        photonView.RPC("EnterTurretRPC", PhotonTargets.AllBuffered, viewID,level);
    }
    public void ExitTurret()
    {
        // Ignored unless this client's turret controller is enabled and no repair is running.
        if (turretController.enabled  && !rs.isRepairing)
        {
            ScoreHudManager.myVehicle = "soldier";
            turretController.enabled = false;
            turretCamera.SetActive(false);
            turretUI.SetActive(false);
            ScoreManager.SetNewUI(currentDriver.soldierUI);
            photonView.RPC("ExitTurretRPC", PhotonTargets.AllBuffered);
            WorldManager.img_vignette.color = WorldManager.vignetteBlack;
        }

    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            ExitTurret();
        }
        if (PhotonNetwork.isMasterClient && isUsing)
        {
            if (currentCheckTimer < checkTimer)
            {
                currentCheckTimer += Time.deltaTime;
            }
            else
            {
                currentCheckTimer = 0;
                
                // Unlike the plane, a turret with no driver is only released here and stays in the
                // scene.
                if (!currentDriver)
                {
                    isUsing = false;
                    photonView.TransferOwnership(0);
                    pvHorizontal.TransferOwnership(0);
                    pvVertical.TransferOwnership(0);
                    currentDriver = null;
                    vehicleHealth.worldHealthUI.SetActive(false);
                }
            }
        }
    }
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        if (isUsing)
        {
            if (stream.isWriting)
            {
            }
        }
    }
    private bool didWriteSomething;
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // On every join, the current owner re-issues the transfer of all three views to itself;
        // each transfer is sent to the room, which now includes the new player.
        if (photonView.isMine)
        {
            photonView.TransferOwnership(PhotonNetwork.player);
            pvHorizontal.TransferOwnership(PhotonNetwork.player);
            pvVertical.TransferOwnership(PhotonNetwork.player);
        }
    }
}
