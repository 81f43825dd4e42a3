/*
 * Runs the main menu's connection flow on Photon. Without a saved region, it probes EU, US and
 * Asia in turn, recording each region's ping and player count, and lets the player pick one; the
 * choice is saved as "hasServer", and later launches connect straight to it. The probe is a chain:
 * each OnJoinedLobby records a region and disconnects, and OnDisconnectedFromPhoton starts the
 * next region. Once connected, the battle button joins a random room, creating one if the join
 * fails, and OnJoinedRoom loads the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour {

	public GameObject btn_OnlineBattle;
	public InputField if_playerName;
	public GameObject btn_Connect;
	public GameObject connectingBG;
	public GameObject gettinServerListScreen;
	public GameObject serverScreen;
	public GameObject mainScreen;
	public GameObject loadingScreen;

	bool isCheckingServers;
	bool isEUServer;
	bool isUSServer;
	bool isASServer;
	int euPing;
	int usPing;
	int asPing;

	int euPlayers;
	int usPlayers;
	int asPlayers;

	public GameObject euServerScreen;
	public GameObject usServerScreen;
	public GameObject asServerScreen;

	public Text txt_usPlayers;
	public Text txt_euPlayers;
	public Text txt_asPlayers;

	public Text txt_usPing;
	public Text txt_euPing;
	public Text txt_asPing;
    // Use this for initialization
    void Start ()
	{
		print ("GAME VERSION="+GameSettings.GAME_VERSION);
		// Keys are set before any EncryptedPlayerPrefs call. A missing name becomes "Player" plus
		// a number from 0 to 99998, because the integer Random.Range excludes its upper bound.
		GameSettings.SetKeys ();
		if (!EncryptedPlayerPrefs.HasKey ("playername")) {
			string defaultPlayerName = "Player" + Random.Range (0, 99999);
			if_playerName.text = defaultPlayerName;
			EncryptedPlayerPrefs.SetString ("playername", defaultPlayerName);
		}
		if_playerName.text = EncryptedPlayerPrefs.GetString ("playername");
		if (!EncryptedPlayerPrefs.HasKey ("hasServer")) {
			CheckServerDatas ();
		} else {
			mainScreen.SetActive (true);
			string loadrServer = EncryptedPlayerPrefs.GetString ("hasServer");
			// Any saved value other than "us" or "asia" connects to EU.
			CloudRegionCode savedServer = CloudRegionCode.eu;
			if (loadrServer == "eu") {
				savedServer = CloudRegionCode.eu;
			} else if (loadrServer == "us") {
				savedServer = CloudRegionCode.us;
			} else if (loadrServer == "asia") {
				savedServer = CloudRegionCode.asia;
			}
			if (!PhotonNetwork.connected) {
				PhotonNetwork.ConnectToRegion (savedServer, GameSettings.GAME_VERSION);
				connectingBG.SetActive (true);
			}
			StartCoroutine ("CheckConnection");
		}
		// Only "on" or "off" changes the volume; any other value leaves it as it is. Quality
		// defaults to level 1 and is only applied when it differs from the current level.
		string sound = EncryptedPlayerPrefs.GetString ("sound");
		if (sound == "on") {
			AudioListener.volume = 1f;
		} else if (sound == "off") {
			AudioListener.volume = 0f;
		}
		if (!EncryptedPlayerPrefs.HasKey ("quality")) {
			EncryptedPlayerPrefs.SetInt ("quality", 1);
		}
		int qualityID = EncryptedPlayerPrefs.GetInt ("quality");
		if (QualitySettings.GetQualityLevel () != qualityID) {
			QualitySettings.SetQualityLevel (qualityID);
		}
	}

	void CheckServerDatas ()
	{
		print ("CheckServer");
		// isCheckingServers marks the probe, and a single region flag says which region the next
		// lobby join belongs to.
		isCheckingServers = true;
		isEUServer = true;
		gettinServerListScreen.SetActive (true);
		PhotonNetwork.ConnectToRegion (CloudRegionCode.eu, GameSettings.GAME_VERSION);
	}

	IEnumerator CheckConnection ()
	{
		// Restarts itself every 5 seconds for the life of the menu. Whenever the client is
		// offline, it swaps the connecting backdrop for the Connect button.
		yield return new WaitForSeconds (5f);
		if (!PhotonNetwork.connected) {
			connectingBG.SetActive (false);
			btn_Connect.SetActive (true);
			btn_OnlineBattle.SetActive (false);
		}
		StartCoroutine ("CheckConnection");
	}

	void OnJoinedLobby ()
	{
		// Outside a probe, a lobby join means a normal connection is ready, so the battle button
		// appears.
		if (isCheckingServers) {
			if (isEUServer) {
				euPing = PhotonNetwork.GetPing ();
				euPlayers = PhotonNetwork.countOfPlayers;
				Color pingColor = Color.white;
				// Under 100 ms shows green, 100 to 199 shows yellow, and 200 or more shows red;
				// for example, 150 is yellow.
				if (euPing < 100) {
					pingColor = Color.green;
				} else if (euPing < 200) {
					pingColor = Color.yellow;
				} else {
					pingColor = Color.red;
				}
				txt_euPing.color = pingColor;
				euServerScreen.SetActive (true);


				txt_euPing.text = euPing.ToString ();
				txt_euPlayers.text = euPlayers.ToString ();
				PhotonNetwork.Disconnect ();
			} else if (isUSServer) {
				usPing = PhotonNetwork.GetPing ();
				usPlayers = PhotonNetwork.countOfPlayers;
				Color pingColor = Color.white;
				if (usPing < 100) {
					pingColor = Color.green;
				} else if (usPing < 200) {
					pingColor = Color.yellow;
				} else {
					pingColor = Color.red;
				}
				txt_usPing.color = pingColor;
				usServerScreen.SetActive (true);
				
				txt_usPing.text = usPing.ToString ();
				txt_usPlayers.text = usPlayers.ToString ();
				PhotonNetwork.Disconnect ();
			} else if (isASServer) {
				asPing = PhotonNetwork.GetPing ();
				asPlayers = PhotonNetwork.countOfPlayers;
				Color pingColor = Color.white;
				if (asPing < 100) {
					pingColor = Color.green;
				} else if (asPing < 200) {
					pingColor = Color.yellow;
				} else {
					pingColor = Color.red;
				}
				txt_asPing.color = pingColor;
				asServerScreen.SetActive (true);
				txt_asPing.text = asPing.ToString ();
				txt_asPlayers.text = asPlayers.ToString ();
				// Asia is the last region. Clearing isCheckingServers here ends the chain, so the
				// disconnect below starts no new connection, and the server list is shown.
				isCheckingServers = false;
				gettinServerListScreen.SetActive (false);
				serverScreen.SetActive (true);
				PhotonNetwork.Disconnect ();
			}
		} else {
			btn_OnlineBattle.SetActive (true);
			connectingBG.SetActive (false);
		}
	}

	public void act_USServer ()
	{
		EncryptedPlayerPrefs.SetString ("hasServer", "us");
		PhotonNetwork.ConnectToRegion (CloudRegionCode.us, GameSettings.GAME_VERSION);
		mainScreen.SetActive (true);
		serverScreen.SetActive (false);
		connectingBG.SetActive (true);
		btn_Connect.SetActive (false);
	}
	public void act_EUServer ()
	{
		EncryptedPlayerPrefs.SetString ("hasServer", "eu");
		PhotonNetwork.ConnectToRegion (CloudRegionCode.eu, GameSettings.GAME_VERSION);
		
		mainScreen.SetActive (true);
		serverScreen.SetActive (false);
		connectingBG.SetActive (true);
		btn_Connect.SetActive (false);
	}
	public void act_ASServer ()
	{
		EncryptedPlayerPrefs.SetString ("hasServer", "asia");
		PhotonNetwork.ConnectToRegion (CloudRegionCode.asia, GameSettings.GAME_VERSION);
		
		mainScreen.SetActive (true);
		serverScreen.SetActive (false);
		connectingBG.SetActive (true);
		btn_Connect.SetActive (false);
	}

	void OnPhotonRandomJoinFailed ()
	{

		RoomOptions ro = new RoomOptions ();
		// The room gets a random name and room for up to 14 players, and it is open and visible so
		// later random joins can find it.
		ro.MaxPlayers = 14;
		ro.IsVisible = true;
		ro.IsOpen = true;
		PhotonNetwork.CreateRoom ("Game" + Random.Range (0, 99999).ToString (), ro, TypedLobby.Default);

	}

	void OnJoinedRoom ()
	{
		int playerLevel = EncryptedPlayerPrefs.GetInt ("level");
		PhotonNetwork.player.SetScore (playerLevel, "level");
		connectingBG.SetActive (false);
		print (PhotonNetwork.player.NickName + " joined room.");
		// Pausing the message queue holds incoming network messages instead of handling them while
		// scene 2 loads.
		PhotonNetwork.isMessageQueueRunning = false;
		SceneManager.LoadSceneAsync (2);
	}

	public void act_OnlineBattle ()
	{
		// Does nothing while offline. The typed name is saved and set as the nickname before the
		// join, and a failed random join leads to OnPhotonRandomJoinFailed.
		if (!PhotonNetwork.connected) {
			return;
		}
		connectingBG.SetActive (false);
		string playerName = if_playerName.text;
		EncryptedPlayerPrefs.SetString ("playername", playerName);
		PhotonNetwork.player.NickName = playerName;
		PhotonNetwork.JoinRandomRoom ();
		gettinServerListScreen.SetActive (false);
		serverScreen.SetActive (false);
		mainScreen.SetActive (false);
		loadingScreen.SetActive (true);
	}

	public void act_Connect ()
	{
		string loadrServer = EncryptedPlayerPrefs.GetString ("hasServer");
		CloudRegionCode savedServer = CloudRegionCode.eu;
		if (loadrServer == "eu") {
			savedServer = CloudRegionCode.eu;
		} else if (loadrServer == "us") {
			savedServer = CloudRegionCode.us;
		} else if (loadrServer == "asia") {
			savedServer = CloudRegionCode.asia;
		}
		PhotonNetwork.ConnectToRegion (savedServer, GameSettings.GAME_VERSION);
		connectingBG.SetActive (true);
		btn_Connect.SetActive (false);
	}

	void OnDisconnectedFromPhoton ()
	{
		print ("disconnected");
		// During the probe, a disconnect after EU moves on to US, and one after US moves on to
		// Asia. In every case the UI falls back to the Connect button until a later lobby join
		// shows the battle button.
		if (isCheckingServers && isEUServer) {
			isEUServer = false;
			isUSServer = true;
			PhotonNetwork.ConnectToRegion (CloudRegionCode.us, GameSettings.GAME_VERSION);
		} else if (isCheckingServers && isUSServer) {
			isUSServer = false;
			isASServer = true;
			PhotonNetwork.ConnectToRegion (CloudRegionCode.asia, GameSettings.GAME_VERSION);
		}
		connectingBG.SetActive (false);
		btn_OnlineBattle.SetActive (false);
		btn_Connect.SetActive (true);
	}
	public void act_ReportABug(){
	}
	public void act_ChangeServer(){
		// With the saved region removed, the next Start of this menu runs the region probe again.
		PhotonNetwork.Disconnect ();
		EncryptedPlayerPrefs.DeleteKey ("hasServer");
		SceneManager.LoadScene (0);
	}
}
