/*
 * Lets a local player drive a shared tank. EnterTank turns on physics, controllers, camera and HUD
 * locally and takes ownership of the hull and gun views. It then broadcasts a buffered
 * EnterTankRPC, so every client, including later joiners, marks the tank as used and shows the
 * driver's rank. ExitTank reverses the local setup and broadcasts ExitTankRPC, which returns the
 * driver to spawnPoint and hands both views back to the scene. While the tank is in use, the owner
 * streams engine sound and track scrolling, and the master frees the tank if its driver object
 * disappears.
 */
using UnityEngine;
using System.Linq;

public class TankNetwork : Photon.MonoBehaviour {

	public Rigidbody rigidTank;
	public Rigidbody rigidMainGun;

	public GameObject tankCamera;

	public RTC_TankController tankController;
	public RTC_TankGunController gunController;
	public ConquestSoldier conquestSoldier;

	public AudioSource runningSound;

	public SkinnedMeshRenderer trailR;
	public SkinnedMeshRenderer trailL;
	public bool isUsing;

	public PlayerVehicleManager currentDriver;

	public Transform spawnPoint;

	public GameObject tankUI;

	float checkTimer = 3f;
	float currentCheckTimer;

	public VehicleHealth vehicleHealth;

	public UnityEngine.UI.Image rankImage;

	public GameObject wheelCollider;
	public GameObject trackBones_left;
	public GameObject trackBones_right;

	public GameObject checkSoldierDestroyer;

	public PhotonView mainGunPhotonView;

	public RepairingSystem rs;

	bool didWriteSomething;

	[PunRPC]
	public void EnterTankRPC (int viewID, int level) {
		isUsing = true;
		print(111111);
		print("turret name=" + gameObject.name);
		// Find returns null when the driver's view is gone, which can happen when buffered RPCs
		// replay after that player leaves; the master's periodic check then frees the tank.
		PhotonView driverView = PhotonView.Find(viewID);
		currentDriver = driverView != null ? driverView.GetComponent<PlayerVehicleManager>() : null;
		print(222222);
		LevelingManager levelingManager = WorldManager.worldTransform.GetComponent<LevelingManager>();
		// The range check keeps the level a valid index into levels; otherwise the previous icon
		// stays.
		if (level >= 0 && level < levelingManager.levels.Count()) {
			rankImage.sprite = levelingManager.levels[level].rank.icon;
		}
		
		// Only the owning client turns on the capture component, using the driver's team.
		if (photonView.isMine) {
			conquestSoldier.enabled = true;
			conquestSoldier.teamName = currentDriver.myTeam;
		}
	}

	[PunRPC]
	public void ExitTankRPC() {
		isUsing = false;

		// These owner-only steps run before ownership is handed back and currentDriver is cleared
		// at the end of this method.
		if (photonView.isMine) {
			int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
			// Restores the driver's rank image for all clients, buffered so later joiners see it
			// too.
			currentDriver.GetComponent<PhotonView>().RPC("SetRankImage", PhotonTargets.AllBuffered, level);
			
			currentDriver.currentDriveTimer = 0;
			currentDriver.transform.position = spawnPoint.position;
			currentDriver.ExitVehicle("Tank");
		}

		conquestSoldier.enabled = false;
		conquestSoldier.teamName = string.Empty;

		vehicleHealth.DisableHealthBar();
		currentDriver = null;
		runningSound.volume = 0f;
		photonView.TransferOwnership(0);
		mainGunPhotonView.TransferOwnership(0);
	}

	public void EnterTank(int viewID) {
		ScoreHudManager.myVehicle = "tank";
		wheelCollider.SetActive(true);
		trackBones_left.SetActive(true);
		trackBones_right.SetActive(true);
		
		tankController.enabled = true;
		gunController.enabled = true;
		rigidTank.useGravity = true;
		rigidTank.isKinematic = false;
		rigidMainGun.useGravity = true;
		rigidMainGun.isKinematic = false;

		checkSoldierDestroyer.SetActive(true);

		tankCamera.SetActive(true);
		ScoreManager.SetNewUI(tankUI);

		// Both the hull and the gun views are taken, so the synced state of each comes from this
		// client.
		photonView.TransferOwnership(PhotonNetwork.player);
		rigidMainGun.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.player);
		int level = WorldManager.worldTransform.GetComponent<LevelingManager>().currentLevel.level;
		photonView.RPC("EnterTankRPC", PhotonTargets.AllBuffered, viewID, level);
	}

	public void ExitTank() {
		// Only the driving client has tankController enabled, so pressing H elsewhere does
		// nothing; exiting is also blocked while a repair runs.
		if (tankController.enabled && !rs.isRepairing) {
			ScoreHudManager.myVehicle = "soldier";
			wheelCollider.SetActive(false);
			trackBones_left.SetActive(false);
			trackBones_right.SetActive(false);

			tankController.enabled = false;
			gunController.enabled = false;
			rigidTank.useGravity = false;
			rigidTank.isKinematic = true;
			rigidMainGun.useGravity = false;
			rigidMainGun.isKinematic = true;

			tankCamera.SetActive(false);
			tankUI.SetActive(false);
			checkSoldierDestroyer.SetActive(false);
			ScoreManager.SetNewUI(currentDriver.soldierUI);

			photonView.RPC("ExitTankRPC", PhotonTargets.AllBuffered, null);
			WorldManager.img_vignette.color = WorldManager.vignetteBlack;
		}
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.H)) {
			ExitTank();
		}

		if (PhotonNetwork.isMasterClient && isUsing) {
			// The master checks every three seconds; if the driver object no longer exists, it
			// frees the tank directly, without ExitTankRPC.
			if (currentCheckTimer < checkTimer) {
				currentCheckTimer += Time.deltaTime;
			} else {
				currentCheckTimer = 0;
				if (!currentDriver) {
					isUsing = false;
					photonView.TransferOwnership(0);
					mainGunPhotonView.TransferOwnership(0);
					currentDriver = null;
					vehicleHealth.worldHealthUI.SetActive(false);
				}
			}
		}
	}

	#region IPunObservable implementation
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		// Writes and reads must keep the same order: volume, pitch, then the right and left track
		// offsets. Only the x offset is sent, and y is set to 0.
		if (isUsing) {
			if(stream.isWriting) {	
				stream.SendNext(tankController.engineRunningAudio.volume);
				stream.SendNext(tankController.engineRunningAudio.pitch);
				stream.SendNext(trailR.material.mainTextureOffset.x);
				stream.SendNext(trailL.material.mainTextureOffset.x);
			} else {
				runningSound.volume = (float)stream.ReceiveNext();
				runningSound.pitch = (float)stream.ReceiveNext();
				trailR.material.SetTextureOffset("_MainTex", new Vector2((float)stream.ReceiveNext(), 0));
				trailL.material.SetTextureOffset("_MainTex", new Vector2((float)stream.ReceiveNext(), 0));
			}
		}
	}
	#endregion

}
