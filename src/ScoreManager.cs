/*
 * Runs a team round. The master client counts the round timer down once a second and broadcasts
 * it, while team points arrive by RPC and fill the score bars. Reaching the win point, or zero
 * time, makes the master send EndGame to all clients. EndGame shows a results screen with rank
 * progress and pays a reward into the stored war supply. The master then drives a fifteen-second
 * countdown, again through RPCs, that reloads scene 2. The component also swaps the in-game UI
 * panels through static references, so other classes can show their own HUD, and rebuilds the
 * scoreboard rows from player scores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class ScoreManager : MonoBehaviour {

	public Text txt_Timer;
	public Text txt_blueTeamPoint;
	public Text txt_redTeamPoint;
	public RectTransform blueBG;
	public RectTransform redBG;

	public int redPoint;
	public int bluePoint;

	[Header("ScoreBoard")]
	public GameObject redList;
	public GameObject blueList;
	List<GameObject> redScorePrefabs;
	List<GameObject> blueScorePrefabs;
	public GameObject leaderBoardPrefab;
	public Sprite img_Rank;

	/// <summary>
	/// The static screen fields are filled from the serialized s_ fields in Start, so the static
	/// methods below need this component's Start to have run first.
	/// </summary>
	public static GameObject deploymentMainScreen;
	[SerializeField]
	GameObject s_deploymentMainScreen;
	public static GameObject deploymentScreen;
	[SerializeField]
	GameObject s_deploymentScreen;
	public static GameObject scoreboardScreen;
	[SerializeField]
	GameObject s_optionsScreen;
	public static GameObject optionsScreen;
	[SerializeField]
	GameObject s_scoreboardScreen;
	public static GameObject notifyScreen;
	[SerializeField]
	GameObject s_notifyScreen;
	public static GameObject generalButtonsScreen;
	[SerializeField]
	GameObject s_generalButtonsScreen;
	public static GameObject currentUI;



	
	public PhotonView pv;
	public int RoundTimer;
	public int currentTimer;

	public int blueCaptureFlagScore;
	public int redCaptureFlagScore;

	public bool isOptions;

	bool isRoundFinished;

	public List<GameObject> allUI;
	public GameObject endScreen;
	public Text txt_resultTopText;
	public Text txt_resultPoints;
	public Text txt_RedFlagCapture;
	public Text txt_BlueFlagCapture;

	public Image img_resultCurrentRank;
	public Image img_resultTargetRank;
	public Text txt_resultRankName;
	public Text txt_resultExperience;
	public Text txt_resultTargetRank;
	public RectTransform rt_experienceBar;

	public Text txt_resultKills;
	public Text txt_resultRewards;
	public Text txt_resultNewRound;
	/// <summary>
	/// Seconds before the next round; only the master counts it down, and SetNewRoundTimer mirrors
	/// it to the other clients.
	/// </summary>
	int newRoundTimer = 15;
	public List<DOTweenAnimation> tweenAnimations;

	public GameObject endingCam;
	public GameObject mainCam;
	public Transform endingCamPos;

	public GameObject btn_doubleReward;

	public LevelingManager levelingManager;

	void Start () {
		deploymentMainScreen = s_deploymentMainScreen;
		deploymentScreen = s_deploymentScreen;
		scoreboardScreen = s_scoreboardScreen;
		optionsScreen = s_optionsScreen;
		notifyScreen = s_notifyScreen;
		generalButtonsScreen = s_generalButtonsScreen;


		redScorePrefabs = new List<GameObject>();
		blueScorePrefabs = new List<GameObject>();

		// Only the master counts; other clients just receive SetTimer.
		if (PhotonNetwork.isMasterClient) {
			StartTimer();
		}
	}

	void StartTimer() {
		currentTimer = GameSettings.roundTimer;
		StartCoroutine("CountTimer");
	}

	IEnumerator CountTimer() {
		yield return new WaitForSeconds(1f);

		if (PhotonNetwork.isMasterClient) {
			currentTimer--;

			// The room is closed to new joiners once fewer than ten seconds remain.
			if (PhotonNetwork.room.IsOpen && currentTimer < 10) {
				PhotonNetwork.room.open = false;
			}

			// At zero, EndGame is sent once and the coroutine is not rescheduled; otherwise it
			// starts itself again for the next second.
			if (currentTimer == 0 || currentTimer < 0) {
				if (!isRoundFinished) {
					pv.RPC("EndGame", PhotonTargets.All, null);
				}
			} else {
				pv.RPC("SetTimer", PhotonTargets.All, currentTimer);
				StartCoroutine("CountTimer");
			}
		}
	}

	[PunRPC]
	public void SetTimer(int time) {
		currentTimer = time;
		// Integer division and modulo split the seconds, e.g. 125 gives 2 and 5, shown as "02:05".
		float minutes = Mathf.Floor(currentTimer/60);
		float seconds = Mathf.RoundToInt(currentTimer%60);
		string _minutes = minutes.ToString();
		string _seconds = seconds.ToString();

		if (minutes < 10) {
			_minutes = "0" + minutes.ToString();
		}

		if (seconds < 10) {
			_seconds = "0" + Mathf.RoundToInt(seconds);
		}

		txt_Timer.text = _minutes + ":" + _seconds;
	}

	[PunRPC]
	public void EndGame() {
		isRoundFinished = true;
		// A tie goes to red, since blue wins only with a strictly higher score.
		if (bluePoint > redPoint) {
			//blue win
			Winner("blue");
		} else {
			//red win
			Winner("red");
		}

		if (PhotonNetwork.isMasterClient) {
			StartCoroutine("NewRoundTimer");
		}
	}

	IEnumerator NewRoundTimer() {
		yield return new WaitForSeconds(1f);
		newRoundTimer--;
		// The tick is relayed through SetNewRoundTimer, whose handler on the master starts this
		// coroutine again, so the loop sends 14, 13, ... down to 0 before Restart goes out.
		pv.RPC("SetNewRoundTimer", PhotonTargets.All, newRoundTimer);
		if (newRoundTimer == 0) {
			pv.RPC("Restart", PhotonTargets.All, null);
		}

	}

	[PunRPC]
	public void SetNewRoundTimer(int timer) {
		newRoundTimer = timer;
		txt_resultNewRound.text = "Next Battle: " + timer.ToString() + " seconds...";
		
		if (PhotonNetwork.isMasterClient) {
			StartCoroutine("NewRoundTimer");
		}
	}

	[PunRPC]
	public void Restart() {
		SceneManager.LoadSceneAsync(2);
	}


	void Winner(string team) {

		if (PhotonNetwork.isMasterClient) {
			btn_doubleReward.SetActive(false);
		}

		// Each client removes the networked objects its own player owns.
		PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);

		if (WorldManager.currentCamera && WorldManager.currentCamera.gameObject.activeSelf) {
			WorldManager.currentCamera.gameObject.SetActive(false);
		}

		if (mainCam.activeSelf) {
			mainCam.SetActive(false);
		}

		if (!endingCam.activeSelf) {		
			endingCam.SetActive(true);
			endingCam.transform.position = endingCamPos.position;
			endingCam.transform.rotation = endingCamPos.rotation;
		}

		txt_resultPoints.text = redPoint.ToString() + " - " + bluePoint.ToString();
		txt_RedFlagCapture.text = redCaptureFlagScore.ToString();
		txt_BlueFlagCapture.text = blueCaptureFlagScore.ToString();

		LevelingManager lm = GetComponent<LevelingManager>();
		img_resultCurrentRank.sprite = lm.currentLevel.rank.icon;
		// On every fifth level (level mod 5 equal to 4) the next rank icon is shown; the top level,
		// last in the list, shows its own.
		if ((lm.currentLevel.level % 5) == 4) {
			img_resultTargetRank.gameObject.SetActive(true);
			img_resultTargetRank.sprite = lm.levels[Mathf.Min(lm.currentLevel.level + 1, lm.levels.Count - 1)].rank.icon;
		}

		txt_resultRankName.text = lm.currentLevel.rank.name;
		txt_resultExperience.text = lm.currentExperience.ToString() + " / " + lm.currentLevel.needExpForNext.ToString();
		// The same Min clamp keeps the target rank label on the last level when the player is
		// already at the top.
		txt_resultTargetRank.text = "RANK " + lm.levels[Mathf.Min(lm.currentLevel.level + 1, lm.levels.Count - 1)].level.ToString();

		Vector3 expScale = rt_experienceBar.localScale;
		float currentExperience = lm.currentExperience;
		float needExpForNext = lm.currentLevel.needExpForNext;
		// The fill ratio of the experience bar, e.g. 300 of 1000 experience gives a scale of 0.3.
		expScale.x = currentExperience / needExpForNext;
		rt_experienceBar.localScale = expScale;


		int newKill = PhotonNetwork.player.GetScore("kills");
		txt_resultKills.text = newKill.ToString();

		foreach(GameObject go in allUI) {
			go.SetActive(false);
		}

		foreach(DOTweenAnimation tween in tweenAnimations) {
			tween.DOPlay();
		}


		endScreen.SetActive(true);
			// The result is judged from the local player's team: only the team named "Red Force"
			// counts as red, and any other team is treated as blue.
			if (team == "red") {
				if (DeploymentManager.myTeam.name == "Red Force") {
					Win();
				} else {
					Lost();
				}
			} else {
				if (DeploymentManager.myTeam.name == "Red Force") {
					Lost();
				} else {
					Win();
				}
			}


	}

	void Win() {
		txt_resultTopText.text = "VICTORY";
		// Kills are worth 5 each, plus a random bonus from 0 to 49; with 4 kills the reward is
		// winReward + 20 + bonus.
		int reward = GameSettings.winReward + (PhotonNetwork.player.GetScore("kills") * 5) + UnityEngine.Random.Range(0, 50);
		txt_resultRewards.text = reward.ToString();
		AddReward(reward);
	}

	void Lost() {
		txt_resultTopText.text = "DEFEATED";
		int reward =  GameSettings.lostReward + (PhotonNetwork.player.GetScore("kills") * 5) + UnityEngine.Random.Range(0, 50);
		txt_resultRewards.text = reward.ToString();
		AddReward(reward);
	}

	void AddReward(int reward) {
		// Kills and deaths are reset only here, after Winner and Win or Lost have already read the
		// kill count.
		PhotonNetwork.player.SetScore(0, "kills");
		PhotonNetwork.player.SetScore(0, "death");
		// The reward is added to the stored total, so it accumulates across rounds.
		int currentSupply = EncryptedPlayerPrefs.GetInt("warSupply");
		EncryptedPlayerPrefs.SetInt("warSupply", currentSupply + reward);
	}

	public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
		
		if (PhotonNetwork.isMasterClient) {
			print("currentTimer" + currentTimer);

			// A new master resumes the timer; once the round has ended (on points or time), or at 1
			// or less, it resumes the new-round countdown instead.
			if (isRoundFinished || currentTimer <= 1) {
				StartCoroutine("NewRoundTimer");
			} else {
				StartCoroutine("CountTimer");
			}
		}
	}

	public void act_OpenScoreboard(bool _isOptions) {
		isOptions = _isOptions;
		// currentUI is the HUD registered through SetNewUI; it stays hidden while the scoreboard
		// or options panel is open, and act_CloseScoreboard shows it again.
		if (currentUI) {
			currentUI.SetActive(false);
		}

		deploymentMainScreen.SetActive(true);
		deploymentScreen.SetActive(false);

		if (!isOptions) {
			scoreboardScreen.SetActive(true);
		} else { 
			optionsScreen.SetActive(true);
		}
		
		notifyScreen.SetActive(false);
		generalButtonsScreen.SetActive(false);

		// Rows are rebuilt each time the panel opens, so they show the scores at that moment.
		GetScoreboard();
	}

	public void act_CloseScoreboard() {
		if (currentUI) {
			currentUI.SetActive(true);
		}
		
		deploymentMainScreen.SetActive(false);
		deploymentScreen.SetActive(false);
		scoreboardScreen.SetActive(false);
		optionsScreen.SetActive(false);
		generalButtonsScreen.SetActive(true);
	}

	/// <summary>
	/// Static so other code can switch the active HUD; it records and shows the new HUD and closes
	/// any open scoreboard or options panel.
	/// </summary>
	public static void SetNewUI(GameObject go) {
		currentUI = go;
		if (currentUI) {
			currentUI.SetActive(true);
		}
		
		deploymentMainScreen.SetActive(false);
		deploymentScreen.SetActive(false);
		scoreboardScreen.SetActive(false);
		optionsScreen.SetActive(false);
		generalButtonsScreen.SetActive(true);
	}

	public static void CloseScoreboard() {
		
		deploymentMainScreen.SetActive(false);
		deploymentScreen.SetActive(false);
		scoreboardScreen.SetActive(false);
		optionsScreen.SetActive(false);
		generalButtonsScreen.SetActive(true);
	}

	public void GetScoreboard() {

		// Rows start at local y 215 and step down 60 each, so the third row sits at 95.
		float posy = 215f;
		float blue_posy = 215f;
		float height = 60f;

		// Rows from the previous opening are destroyed before new ones are made.
		foreach(GameObject go in redScorePrefabs) {
			Destroy(go);
		}
		foreach(GameObject go in blueScorePrefabs) {
			Destroy(go);
		}

		redScorePrefabs.Clear();
		blueScorePrefabs.Clear();

		PhotonPlayer[] players = PhotonNetwork.playerList;
		List<PhotonPlayer> playerList_Red = new List<PhotonPlayer>();
		List<PhotonPlayer> playerList_Blue = new List<PhotonPlayer>();

		foreach(PhotonPlayer p in players) {

			PunTeams.Team team = p.GetTeam();
			if (team == PunTeams.Team.red) {
				playerList_Red.Add(p);
			} else {
				playerList_Blue.Add(p);
			}
		}
		// SortByScore orders by kills ascending; Reverse then puts the highest killer at the top.
		playerList_Red.Sort(SortByScore);
		playerList_Blue.Sort(SortByScore);

		playerList_Red.Reverse();
		playerList_Blue.Reverse();

		for(int i = 0; i < playerList_Red.Count; i++) {
			//this position is based on prefab

			Vector3 pos = new Vector3(0, posy, 0);
			GameObject prefab = Instantiate(leaderBoardPrefab, redList.transform.position, Quaternion.identity);
			prefab.transform.SetParent(redList.transform, false);
			prefab.transform.localPosition = pos;
			posy -= height;
			redScorePrefabs.Add(prefab); //add to a list to be destroyed


			PhotonPlayer p = playerList_Red[i];
			LeaderboardPrefab leaderboardPrefab = prefab.GetComponent<LeaderboardPrefab>();

			int _level = p.GetScore("level");
			if (_level >= 0 && _level < levelingManager.levels.Count()) {
				// img_Rank is a shared field, so a player whose level is out of range keeps the
				// previous row's icon or the inspector default.
				img_Rank = levelingManager.levels[_level].rank.icon;
			}
			leaderboardPrefab.SetScores(p.NickName, p.GetScore("kills"), p.GetScore("death"), p.GetScore("ping"), img_Rank);
			// The local player's row is matched by nickname, so every row with the same nickname
			// is highlighted.
			if (PhotonNetwork.player.NickName == p.NickName) {
				leaderboardPrefab.SetMyColor();
			}
		}

		for (int i = 0; i < playerList_Blue.Count; i++) {
			//this position is based on prefab
			Vector3 pos = new Vector3(0, blue_posy, 0);
			GameObject prefab = Instantiate(leaderBoardPrefab, blueList.transform.position, Quaternion.identity);
			prefab.transform.SetParent(blueList.transform, false);
			prefab.transform.localPosition = pos;
			blue_posy -= height;
			blueScorePrefabs.Add(prefab); //add to a list to be destroyed

			PhotonPlayer p = playerList_Blue[i];
			LeaderboardPrefab leaderboardPrefab = prefab.GetComponent<LeaderboardPrefab>();
			int _level = p.GetScore("level");
			if (_level >= 0 && _level < levelingManager.levels.Count()) {
				img_Rank = levelingManager.levels[_level].rank.icon;
			}
			leaderboardPrefab.SetScores(p.NickName, p.GetScore("kills"), p.GetScore("death"), p.GetScore("ping"), img_Rank);
			if (PhotonNetwork.player.NickName == p.NickName) {
				leaderboardPrefab.SetMyColor();
			}
		}
	}

	static int SortByScore(PhotonPlayer p1, PhotonPlayer p2) {
		
		return p1.GetScore("kills").CompareTo(p2.GetScore("kills"));        
	}

	[PunRPC]
	public void AddPointRedTeam(int redTeamPoint) {
		// Each kill sends one point to add, so kills sent at the same moment all count.
		redPoint += redTeamPoint;
		Vector3 scale = redBG.localScale;
		float redTeamPointFloat = redPoint;
		// The bar fill is the team's share of the win point, e.g. 30 of 100 gives a scale of 0.3.
		scale.x = redTeamPointFloat/GameSettings.roundWinPoint;
		redBG.localScale = scale;

		txt_redTeamPoint.text = redPoint.ToString();
		if (PhotonNetwork.isMasterClient) {
			// Only the master ends the round, and isRoundFinished stops EndGame from being sent
			// again once it has run here.
			if (redPoint >= GameSettings.roundWinPoint && !isRoundFinished) {
				pv.RPC("EndGame", PhotonTargets.All, null);
			}
		}
	}

	[PunRPC]
	public void AddPointBlueTeam(int blueTeamPoint) {
		bluePoint += blueTeamPoint;
		Vector3 scale = blueBG.localScale;
		float blueTeamPointFloat = bluePoint;
		scale.x = blueTeamPointFloat/GameSettings.roundWinPoint;
		blueBG.localScale = scale;
		txt_blueTeamPoint.text = bluePoint.ToString();

		if (PhotonNetwork.isMasterClient) {
			if (bluePoint >= GameSettings.roundWinPoint && !isRoundFinished) {
				pv.RPC("EndGame", PhotonTargets.All, null);
			}
		}
	}

	[PunRPC]
	public void CaptureFlagRed(int score) {
		// The score is replaced, not added, so senders pass the running total.
		redCaptureFlagScore = score;
	}

	[PunRPC]
	public void CaptureFlagBlue(int score) {
		blueCaptureFlagScore = score;
	}
}
