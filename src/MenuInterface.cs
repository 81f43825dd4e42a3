/*
 * Drives the menu camera and screens. Each act_ button handler picks a target camera transform,
 * resets the lerp timer and switches which screen or armory tab is active, while Update eases the
 * camera toward the target. A tab is shown by first hiding every entry of armoryTabs and then
 * enabling the one wanted.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MenuInterface : MonoBehaviour {
	[SerializeField]
	Transform myCamera;
	[SerializeField]
	float cameraLerpSpeed;
	[SerializeField]
	float lerpTimer;
	float currentLerpTimer;
	[SerializeField]
	Transform camPos_Armory;
	[SerializeField]
	Transform camPos_Menu;
	[SerializeField]
	Transform camPos_Tanks;
	[SerializeField]
	Transform camPos_Planes;
	[SerializeField]
	Transform camPos_Weapons;
	[SerializeField]
	Transform camPos_Ammunition;
	[SerializeField]
	GameObject mainScreen;
	[SerializeField]
	GameObject armoryScreen;
	[SerializeField]
	GameObject tab_soldierScreen;
	[SerializeField]
	GameObject tab_tankScreen;
	[SerializeField]
	GameObject tab_planeScreen;
	[SerializeField]
	GameObject tab_weaponScreen;
	[SerializeField]
	GameObject tab_ammunitionScreen;
	[SerializeField]
	List<GameObject> armoryTabs = new List<GameObject> ();
	Transform camPos_Current;
	void Awake(){
		camPos_Current = camPos_Menu;
	}
	/// <summary>
	/// The camera moves only for lerpTimer seconds after the last button press, and also at scene
	/// start because the timer begins at zero. Each frame covers the fraction
	/// deltaTime*cameraLerpSpeed of the remaining distance, so the camera slows near the target and
	/// may stop short of it when time runs out.
	/// </summary>
	void Update(){
		currentLerpTimer += Time.deltaTime;
		if (currentLerpTimer < lerpTimer) {
			myCamera.position = Vector3.Lerp (myCamera.position, camPos_Current.position, Time.deltaTime * cameraLerpSpeed);
			myCamera.rotation = Quaternion.Lerp (myCamera.rotation, camPos_Current.rotation, Time.deltaTime * cameraLerpSpeed);
		}
	}
	public void act_Armory(){
		currentLerpTimer = 0;
		camPos_Current = camPos_Armory;
		mainScreen.SetActive (false);
		armoryScreen.SetActive (true);
		// The soldier tab is the one shown whenever the armory opens.
		foreach(GameObject a in armoryTabs){
			a.SetActive (false);
		}
		tab_soldierScreen.SetActive (true);
	}
	public void act_BackFromArmory(){
		currentLerpTimer = 0;
		camPos_Current = camPos_Menu;
		armoryScreen.SetActive (false);
		mainScreen.SetActive (true);
	}
	public void act_Soldiers(){
		currentLerpTimer = 0;
		camPos_Current = camPos_Armory;
		foreach(GameObject a in armoryTabs){
			a.SetActive (false);
		}
		tab_soldierScreen.SetActive (true);
	}
	public void act_Tanks(){
		currentLerpTimer = 0;
		camPos_Current = camPos_Tanks;
		foreach(GameObject a in armoryTabs){
			a.SetActive (false);
		}
		tab_tankScreen.SetActive (true);
	}
	public void act_Planes(){
		currentLerpTimer = 0;
		camPos_Current = camPos_Planes;
		foreach(GameObject a in armoryTabs){
			a.SetActive (false);
		}
		tab_planeScreen.SetActive (true);
	}
	public void act_Ammunition(){
		currentLerpTimer = 0;
		camPos_Current = camPos_Ammunition;
		foreach(GameObject a in armoryTabs){
			a.SetActive (false);
		}
		tab_ammunitionScreen.SetActive (true);
	}
	public void act_Weapons(){
		currentLerpTimer = 0;
		camPos_Current = camPos_Weapons;
		foreach(GameObject a in armoryTabs){
			a.SetActive (false);
		}
		tab_weaponScreen.SetActive (true);
	}
	public void act_Buy(){
	}
}
