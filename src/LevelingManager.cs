/*
 * Keeps the player's level and experience in encrypted prefs, builds each level's cost and rank at
 * startup, and shows a level-up screen. Awake sets the keys, fills the level table, then loads the
 * saved values. AddExperience spends experience across levels and calls LevelUP, which goes
 * through SetupLevel to save the level and refresh the menu labels before it plays the effects. A
 * Level's list index equals its level number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LevelingManager : MonoBehaviour {
	[System.Serializable]
	public class Level{
		public string name;
		public int level;
		public Rank rank;
		public int needExpForNext;
	}
	[System.Serializable]
	public class Rank{
		public Sprite icon;
		public string name;
	}
	public List<Level> levels = new List<Level>();
	public List<Rank> ranks = new List<Rank>();

	public Level currentLevel;
	public int currentExperience;
	public Image current_Image;
	public List<DOTweenAnimation> levelUpEffects = new List<DOTweenAnimation> ();
	public GameObject levelScreen;
	public Image img_fx_rank;
	public Text txt_fx_level;
	public AudioSource source;
	public AudioClip levelClip1;
	public AudioClip levelClip2;
	public AudioClip levelClip3;
	void Awake(){
		GameSettings.SetKeys ();
		// The table must be filled before SetupLevel reads levels[level]. A new player starts at
		// level 1 with 0 experience.
		CalculateLevelInfos ();
		if (!EncryptedPlayerPrefs.HasKey ("level")) {
			EncryptedPlayerPrefs.SetInt ("level",1);
		}
		if (!EncryptedPlayerPrefs.HasKey ("experience")) {
			EncryptedPlayerPrefs.SetInt ("experience",0);
		}
		int level = EncryptedPlayerPrefs.GetInt ("level");
		currentExperience = EncryptedPlayerPrefs.GetInt ("experience");
		SetupLevel (level);
	}
	public void AddExperience(int amount){
		currentExperience += amount;

		int nextLevel = 0;
		// Spends experience one level's cost at a time and carries the remainder over, so one
		// large award can raise several levels. Each pass spends the cost of the level it leaves,
		// so a needExpForNext of zero or less never ends the loop; it stops at the last level.
		while (currentLevel.level + nextLevel < levels.Count - 1 && currentExperience >= levels [currentLevel.level + nextLevel].needExpForNext) {
			currentExperience -= levels [currentLevel.level + nextLevel].needExpForNext;
			nextLevel++;
		}
		if (nextLevel > 0) {
			LevelUP (nextLevel);
		}
		// Saved after any level-up, so the carried remainder is what persists. For example, at
		// level 1 with 0 experience, gaining 250 spends 102 and then 108, ending at level 3 with
		// 40.
		EncryptedPlayerPrefs.SetInt ("experience",currentExperience);
	}
	void LevelUP(int nextLevel){
		int level = currentLevel.level + nextLevel;
		SetupLevel (level);
		PhotonNetwork.player.SetScore (level, "level");
		levelScreen.SetActive (true);
		foreach (DOTweenAnimation a in levelUpEffects) {
			a.DORestart ();
			a.DOPlay ();
		}
		img_fx_rank.sprite = currentLevel.rank.icon;
		txt_fx_level.text = currentLevel.level.ToString ();
		// Stopping first restarts the timer, so a second level-up during the screen keeps it open
		// for the full 3.1 seconds from then.
		StopCoroutine ("WaitForClose");
		StartCoroutine ("WaitForClose");
	}
	IEnumerator WaitForClose(){
		source.PlayOneShot (levelClip1);
		yield return new WaitForSeconds (0.2f);
		source.PlayOneShot (levelClip2);
		yield return new WaitForSeconds (0.4f);
		source.PlayOneShot (levelClip3);
		yield return new WaitForSeconds (2.5f);
		levelScreen.SetActive (false);
	}
	public Text txt_MenuRank;
	public Image img_MenuRank;
	public Text txt_MenuLevel;
	void SetupLevel(int level){
		EncryptedPlayerPrefs.SetInt ("level",level);
		currentLevel = levels [level];
		txt_MenuRank.text = currentLevel.rank.name;
		img_MenuRank.sprite = currentLevel.rank.icon;
		txt_MenuLevel.text = currentLevel.level.ToString ();
	}
	void CalculateLevelInfos(){
		int baseAmount = 1000;
		// Index 0 is skipped and keeps its inspector values. Costs use integer math, 1000*i*i/500
		// + 100, so level 1 needs 102 and level 10 needs 300. Rank is level/5, so levels 1-4 use
		// ranks[0] and levels 5-9 use ranks[1].
		for (int i = 1; i < levels.Count; i++) {
			levels [i].level = i;
			levels [i].name = "Level "+levels [i].level.ToString ();
			int rankCheck = levels [i].level / 5;
			levels [i].rank = ranks [rankCheck];
			float nextExp = (baseAmount * (i*i)) / 500 + 100;
			levels [i].needExpForNext = Mathf.RoundToInt (nextExp);
		}
	}
	public bool isOnMenu;
}
