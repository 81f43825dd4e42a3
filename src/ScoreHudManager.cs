/*
 * Runs the in-match score HUD through static state. Awake copies inspector references into static
 * fields, so one instance must be awake before any static call. HudResult adds points to the
 * pending total tmp_warSupplyPoint, writes category lines and kill icons, and zeroes
 * curretHudTimer. Update eases the shown number toward the pending total. After hudFadeTimer
 * seconds with no event it starts the fades, and after hudResetTimer it hides the HUD and banks
 * the rounded amount into experience and stored warSupply. StreakChecker counts kills between
 * resets and adds the multi-kill bonuses.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using System;
using UnityEngine.UI;

public class ScoreHudManager : MonoBehaviour
{
    public static string myVehicle = string.Empty;
    public static float hudFadeTimer = 3f;
    public static float hudResetTimer = 4f;
	public static Text txt_warSupply;
	[SerializeField]
	Text s_txt_warSupply;
	public static ScrollRect sv_killIcons;
	[SerializeField]
	ScrollRect s_sv_killIcons;
	public static GameObject cont_killIcons;
	[SerializeField]
	GameObject s_cont_killIcons;
	public static bool isFading;
    public static Text txt_killedPlayer;
    [SerializeField]
    Text s_txt_killedPlayer;
    public static GameObject hudScreen;
    [SerializeField]
    GameObject s_hudScreen;
    public static List<GameObject> icons;
    public static float curretHudTimer;
    public static float warsupplyPoint;
    public static float tmp_warSupplyPoint;
    public static int totalWarsupply;
    public static int hitSoldierPoint;
    public static int capturingFlagPoint;
    public static int achivmentPoint;
    public static int hitVehiclePoint;
    public static int hitOverkillPoint;
    public static int streakCount;
    public static GameObject iconPrefab;
    [SerializeField]
    GameObject s_iconPrefab;
    public static Sprite ic_tank;
    [SerializeField]
    Sprite s_ic_tank;
    public static Sprite ic_plane;
    [SerializeField]
    Sprite s_ic_plane;
    public static Sprite ic_turret;
    [SerializeField]
    Sprite s_ic_turret;
    public static Sprite ic_skull;
    [SerializeField]
    Sprite s_ic_skull;
    public static Sprite ic_headshot;
    [SerializeField]
    Sprite s_ic_headshot;
    public static Text txt_enemyHit;
    [SerializeField]
    Text s_txt_enemyHit;
    public static Text txt_vehicleHit;
    [SerializeField]
    Text s_txt_vehicleHit;
    public static Text txt_overKill;
    [SerializeField]
    Text s_txt_overKill;
    public static Text txt_quadrupleKill;
    [SerializeField]
    Text s_txt_quadrupleKill;
    public static Text txt_tripleKill;
    [SerializeField]
    Text s_txt_tripleKill;
    public static Text txt_doubeKill;
    [SerializeField]
    Text s_txt_doubeKill;
    public static Text txt_capturing;
    [SerializeField]
    Text s_txt_capturing;
    public static Text txt_achivement;
    [SerializeField]
    Text s_txt_achivement;
    public static Text txt_headShotBonus;
    [SerializeField]
    Text s_txt_headShotBonus;
    public static Color killColor;
    [SerializeField]
    Color s_killColor;
    public static Text txt_MenuWarsupply;
    [SerializeField]
    Text s_txt_MenuWarsupply;
    public LevelingManager lm;
    static AchievementsManager achievementsManager;

    void Awake() {
        // Loaded once here. Each bank in Update adds to this cached total and writes it back,
        // instead of re-reading storage.
        totalWarsupply = EncryptedPlayerPrefs.GetInt("warSupply");
		ic_tank = s_ic_tank;
        ic_plane = s_ic_plane;
        ic_turret = s_ic_turret;
        ic_skull = s_ic_skull;
        ic_headshot = s_ic_headshot;
        killColor = s_killColor;
        iconPrefab = s_iconPrefab;
        txt_MenuWarsupply = s_txt_MenuWarsupply;
		txt_warSupply = s_txt_warSupply;
		sv_killIcons = s_sv_killIcons;
		cont_killIcons = s_cont_killIcons;
		txt_enemyHit = s_txt_enemyHit;
        txt_vehicleHit = s_txt_vehicleHit;
        txt_overKill = s_txt_overKill;
        txt_quadrupleKill = s_txt_quadrupleKill;
        txt_tripleKill = s_txt_tripleKill;
        txt_doubeKill = s_txt_doubeKill;
        txt_capturing = s_txt_capturing;
        txt_achivement = s_txt_achivement;
        txt_killedPlayer = s_txt_killedPlayer;
        txt_headShotBonus = s_txt_headShotBonus;
		// Starts the icon strip scrolled fully to the right end.
		sv_killIcons.horizontalNormalizedPosition = 1f;
        hudScreen = s_hudScreen;
        achievementsManager = GetComponent<AchievementsManager>();
        txt_MenuWarsupply.text = EncryptedPlayerPrefs.GetInt("warSupply").ToString();
        icons = new List<GameObject>();
    }

    void Update()
    {
        // Counts the seconds since the last HudResult, because HudResult sets it to 0 as its final
        // step.
        curretHudTimer += Time.deltaTime;
        // With nothing pending there is no easing, fading or banking. If every event scored 0 (for
        // example, damage of 2 divided by 3), the HUD is never hidden or banked.
        if (tmp_warSupplyPoint <= 0)
            return;
        
        // Exponential easing toward the pending total. At 60 fps the factor is about 0.167, so
        // from 0 toward 30 the first frame shows 5, then about 9.2, and so on.
        warsupplyPoint = Mathf.Lerp(warsupplyPoint, tmp_warSupplyPoint, Time.deltaTime * 10f);
        
		// A shown value of exactly 0 displays as empty text rather than "0".
		txt_warSupply.text = (warsupplyPoint != 0f) ?Mathf.RoundToInt( warsupplyPoint).ToString() : string.Empty;
        if (curretHudTimer > hudFadeTimer)
        {
            // isFading makes the fade tweens start only once per idle period; HudResult clears it
            // so a new event can fade again later.
            if (!isFading)
            {
                isFading = true;
                txt_killedPlayer.color = killColor;
                // Restarts tweens already on the text, then adds a 1.5 s fade to transparent.
                // killColor is set first so the fade begins from that colour.
                txt_killedPlayer.DORestart(true);
                txt_killedPlayer.DOFade(endValue: 0f, duration: 1.5f);
                txt_warSupply.color = killColor;
                txt_warSupply.DORestart(true);
                txt_warSupply.DOFade(endValue: 0f, duration: 1.5f);
                foreach (var item in icons)
                {
                    item.GetComponent<Image>().color = killColor;
                    item.GetComponent<Image>().DORestart(true);
                    item.GetComponent<Image>().DOFade(endValue: 0f, duration: 1f);

                }
            }
            if (curretHudTimer > hudResetTimer)
            {
                // The activeSelf check makes banking happen once per idle period; HudResult turns
                // the screen back on for the next event.
                if (hudScreen.activeSelf)
                {
                    hudScreen.SetActive(false);
                    // By this point the eased value has had hudResetTimer seconds to approach the
                    // pending total. For example, 29.97 rounds to 30, which is added both to
                    // experience and to totalWarsupply.
                    lm.AddExperience(Mathf.RoundToInt(warsupplyPoint));
                    totalWarsupply += Mathf.RoundToInt(warsupplyPoint);
                    EncryptedPlayerPrefs.SetInt("warSupply", totalWarsupply);
                    // Zeroing the pending total sends Update to its early return from the next
                    // frame on.
                    tmp_warSupplyPoint = 0f;
                    warsupplyPoint = 0f;
                    txt_MenuWarsupply.text = totalWarsupply.ToString();
                }
            }
        }
    }

    static void SetAchivment()
    {
        // Grants the achievement for the vehicle the player is in. Any value not listed does
        // nothing, and an empty string only logs an error.
        switch(myVehicle){
            case "soldier":
                achievementsManager.CheckAchievement(AchievementsManager.Achievement.AchievementType.EyeForAnEye, 1);
                break;
            case "tank":
                achievementsManager.CheckAchievement(AchievementsManager.Achievement.AchievementType.DoomMachine, 1);
                break;
            case "turret":
                achievementsManager.CheckAchievement(AchievementsManager.Achievement.AchievementType.YouShallNotPass, 1);
                break;
            case "plane":
                print("ACHIV");
                achievementsManager.CheckAchievement(AchievementsManager.Achievement.AchievementType.DeathFromAbove, 1);
                break;
            case "":
                Debug.LogError("NULL ACHIV");
                break;

        }

    }

    /// <summary>
    /// Handles three reasons: "damage", "capture" and "achivment". Any other reason only adds its
    /// divided points and resets the timer.
    /// </summary>
    public static void HudResult(string hudReason, string hitObjectType, string killedName, int point, bool isHeadshot, bool isDestroyed)
    {

        if (hudReason != "capture" && hudReason != "achivment")
        {
            // point / 3 is integer division before the rounding, so 100 becomes 33 and 2 becomes
            // 0. Capture and achievement points pass through unchanged.
            point = Mathf.RoundToInt(point / 3);
        }

        print("hudReason=" + hudReason + " hitObjectType=" + hitObjectType + " killedName=" + killedName + " point=" + point + " isHeadshot=" + isHeadshot + " isDestroyed=" + isDestroyed);
        if (!hudScreen.activeSelf)
        {
            hudScreen.SetActive(true);
        }
        // The timer still holds the time since the previous event. Past hudResetTimer a fresh
        // round begins: the streak resets, old icons are destroyed and the texts are cleared.
        if (curretHudTimer > hudResetTimer)
        {
            streakCount = 0;
            foreach (GameObject icon in icons)
            {
                Destroy(icon);
            }
            icons.Clear();
            txt_warSupply.text = string.Empty;
            txt_killedPlayer.text = string.Empty;
        }
        else
        {

            // Within the window, running fades are killed without completing and colours are
            // restored, so the earlier content reappears at full killColor.
            isFading = false;
            txt_warSupply.color = killColor;
            // The colour is set before the kill, so the halted fade cannot overwrite it
            // afterwards.
            txt_warSupply.DOKill(false);
            txt_killedPlayer.color = killColor;
            txt_killedPlayer.DOKill(false);
            foreach (var icon in icons)
            {
                icon.GetComponent<Image>().DOKill(false);
                icon.GetComponent<Image>().color = killColor;
            }

        }
        // Added to what is pending, not to the eased shown value, so events in the same frame all
        // count.
        tmp_warSupplyPoint += point;
        if (hudReason == "damage")
        {
            if (isDestroyed)
            {

                // Icons exist only for destroyed targets. An unlisted hitObjectType keeps whatever
                // sprite the prefab carries.
                GameObject icon = Instantiate(iconPrefab);
                if (!isHeadshot)
                {
                    // Only kills without a headshot count toward the vehicle achievement. A
                    // headshot kill by a soldier counts toward Headhunter instead.
                    SetAchivment();
                }
                switch (hitObjectType)
                {
                    case "soldier":
                        if (isHeadshot)
                        {
                            icon.GetComponent<Image>().sprite = ic_headshot;
                            if (myVehicle == "soldier")
                            {
                                achievementsManager.CheckAchievement(AchievementsManager.Achievement.AchievementType.Headhunter, 1);
                            }
                        }
                        else
                            icon.GetComponent<Image>().sprite = ic_skull;
                        break;
                    case "tank":
                        icon.GetComponent<Image>().sprite = ic_tank;
                        break;
                    case "turret":
                        icon.GetComponent<Image>().sprite = ic_turret;
                        break;
                    case "plane":
                        icon.GetComponent<Image>().sprite = ic_plane;
                        break;
                }

                isFading = false;
                Image topHudImage = icon.GetComponent<Image>();
                topHudImage.DOFade(endValue: 1f, duration: .5f);
                // Passing false keeps the icon's local values, so the container's layout places
                // it.
                icon.transform.SetParent(cont_killIcons.transform, false);
                icons.Add(icon);
                // Called after the icon is stored, so each destroyed target advances the streak by
                // one.
                StreakChecker();

                string theText = string.Empty;

                if (hitObjectType == "soldier")
                {
                    theText = killedName +"  +"+ point.ToString();
                }
                else
                {
                    theText = killedName +"  +"+ point.ToString();
                }

                // For example, name "rex" with point 33 is shown as "REX  +33".
                txt_killedPlayer.text = theText.ToUpper();
                txt_killedPlayer.DOFade(endValue: 1f, duration: .5f);
                txt_warSupply.DOFade(endValue: 1f, duration: .5f);
            }
            else
            {
                txt_warSupply.DOFade(endValue: 1f, duration: .5f);
                // The timer has not been reset yet, so this is still the time since the previous
                // event. Inside the window the category totals accumulate. Otherwise they are all
                // zeroed and this point starts its category's total.
                if (curretHudTimer < hudResetTimer)
                {
                    isFading = false;
                    // Soldier hits keep a running total in hitSoldierPoint. A headshot adds a flat
                    // 10 to the pending total, which is neither divided by 3 nor added to
                    // hitSoldierPoint.
                    if (hitObjectType == "soldier")
                    {
                        hitSoldierPoint += point;
                        txt_enemyHit.transform.SetSiblingIndex(0);
                        txt_enemyHit.text = "ENEMY HIT +" + hitSoldierPoint;
                        txt_enemyHit.color = killColor;
                        txt_enemyHit.DORestart(true);
                        // Each category line fades out over hudResetTimer seconds, 4 by default.
                        txt_enemyHit.DOFade(0, hudResetTimer);
                        if (isHeadshot)
                        {
                            txt_headShotBonus.transform.SetSiblingIndex(1);
                            tmp_warSupplyPoint += 10;
                            txt_headShotBonus.text = "HEADSHOT BONUS +" + 10;
                            txt_headShotBonus.color = killColor;
                            txt_headShotBonus.DORestart(true);
                            txt_headShotBonus.DOFade(0, hudResetTimer);
                        }
                    }
                    else
                    {
                        hitVehiclePoint += point;
                        txt_vehicleHit.transform.SetSiblingIndex(0);
                        txt_vehicleHit.text = "VEHICLE HIT +" + hitVehiclePoint;
                        txt_vehicleHit.color = killColor;
                        txt_vehicleHit.DORestart(true);
                        txt_vehicleHit.DOFade(0, hudResetTimer);
                    }
                }
                else
                {
                    isFading = false;
                    // All category totals are cleared so each line starts again from this event's
                    // points.
                    hitSoldierPoint = 0;
                    hitVehiclePoint = 0;
                    hitOverkillPoint = 0;
                    capturingFlagPoint = 0;
                    achivmentPoint = 0;

                    if (hitObjectType == "soldier")
                    {
                        hitSoldierPoint = point;
                        txt_enemyHit.transform.SetSiblingIndex(0);
                        txt_enemyHit.text = "ENEMY HIT +" + point;
                        txt_enemyHit.color = killColor;
                        txt_enemyHit.DORestart(true);
                        txt_enemyHit.DOFade(0, hudResetTimer);
                        if (isHeadshot)
                        {
                            txt_headShotBonus.transform.SetSiblingIndex(1);
                            tmp_warSupplyPoint += 10;
                            txt_headShotBonus.text = "HEADSHOT BONUS +" + 10;
                            txt_headShotBonus.color = Color.white;
                            txt_headShotBonus.DORestart(true);
                            txt_headShotBonus.DOFade(0, hudResetTimer);
                        }
                    }
                    else
                    {
                        print("HOAYDA 2");
                        hitVehiclePoint = point;
                        txt_vehicleHit.transform.SetSiblingIndex(0);
                        txt_vehicleHit.text = "VEHICLE HIT +" + point;
                        txt_vehicleHit.color = Color.white;
                        txt_vehicleHit.DORestart(true);
                        txt_vehicleHit.DOFade(0, hudResetTimer);
                    }
                }
            }
        }
        else if (hudReason == "capture")
        {
            // Capture points are not divided. Within the window they accumulate in
            // capturingFlagPoint; otherwise this event's points start a new total.
            txt_warSupply.DOFade(endValue: 1f, duration: .5f);
            if (curretHudTimer < hudResetTimer)
            {
                isFading = false;
                capturingFlagPoint += point;
                txt_capturing.transform.SetSiblingIndex(0);
                txt_capturing.text = "CAPTURING " + capturingFlagPoint;
                txt_capturing.color = killColor;
                txt_capturing.DORestart(true);
                txt_capturing.DOFade(0, hudResetTimer);
            }
            else
            {
                isFading = false;
                hitSoldierPoint = 0;
                hitVehiclePoint = 0;
                hitOverkillPoint = 0;
                capturingFlagPoint = point;
                achivmentPoint = 0;

                txt_capturing.transform.SetSiblingIndex(0);
                txt_capturing.text = "CAPTURING " + point;
                txt_capturing.color = Color.white;
                txt_capturing.DORestart(true);
                txt_capturing.DOFade(0, hudResetTimer);
            }
        }
        else if (hudReason == "achivment")
        {
            // Achievement points follow the same accumulate-or-restart rule as capture, also
            // without the division.
            txt_warSupply.DOFade(endValue: 1f, duration: .5f);
            if (curretHudTimer < hudResetTimer)
            {
                isFading = false;
                achivmentPoint += point;
                txt_achivement.transform.SetSiblingIndex(0);
                txt_achivement.color = killColor;
                txt_achivement.text = "ACHIEVEMENT " + achivmentPoint;
                txt_achivement.DORestart(true);
                txt_achivement.DOFade(0, hudResetTimer);
            }
            else
            {
                isFading = false;
                hitSoldierPoint = 0;
                hitVehiclePoint = 0;
                hitOverkillPoint = 0;
                capturingFlagPoint = 0;
                achivmentPoint = point;

                txt_achivement.transform.SetSiblingIndex(0);
                txt_achivement.text = "ACHIEVEMENT " + point;
                txt_achivement.color = Color.white;
                txt_achivement.DORestart(true);
                txt_achivement.DOFade(0, hudResetTimer);
            }
        }
        // Reset last, so every check above measures the time since the previous event.
        curretHudTimer = 0f;
    }

    /// <summary>
    /// Streak 1 gives no bonus; streaks 2, 3 and 4 add the double, triple and quadruple bonuses.
    /// From 5 on, each kill adds score_overKill, while the line shows the running hitOverkillPoint.
    /// With score_overKill at 50, the fifth kill shows +50 and the sixth +100.
    /// </summary>
    static void StreakChecker()
    {
        streakCount++;
        switch (streakCount)
        {
            case 1: break;
            case 2:
                // Cleared on the second kill so the overkill line restarts its count for each new
                // streak.
                hitOverkillPoint = 0;
                txt_doubeKill.transform.SetSiblingIndex(0);
                txt_doubeKill.text = "DOUBLE KILL +" + GameSettings.score_doubleKill;
                txt_doubeKill.color = Color.white;
                txt_doubeKill.DORestart(true);
                txt_doubeKill.DOFade(0, hudResetTimer);
                tmp_warSupplyPoint += GameSettings.score_doubleKill;
                break;
            case 3:
                txt_tripleKill.transform.SetSiblingIndex(0);
                txt_tripleKill.text = "TRIPLE KILL +" + GameSettings.score_tripleKill;
                txt_tripleKill.color = Color.white;
                txt_tripleKill.DORestart(true);
                txt_tripleKill.DOFade(0, hudResetTimer);
                tmp_warSupplyPoint += GameSettings.score_tripleKill;
                break;
            case 4:
                txt_quadrupleKill.transform.SetSiblingIndex(0);
                txt_quadrupleKill.text = "QUADRUPLE KILL +" + GameSettings.score_quadKill;
                txt_quadrupleKill.color = Color.white;
                txt_quadrupleKill.DORestart(true);
                txt_quadrupleKill.DOFade(0, hudResetTimer);
                tmp_warSupplyPoint += GameSettings.score_quadKill;
                break;
            default:
                hitOverkillPoint += GameSettings.score_overKill;
                txt_overKill.transform.SetSiblingIndex(0);
                txt_overKill.text = "OVERKILL +" + hitOverkillPoint;
                txt_overKill.color = Color.white;
                txt_overKill.DORestart(true);
                txt_overKill.DOFade(0, hudResetTimer);
                tmp_warSupplyPoint += GameSettings.score_overKill;
                break;
        }
    }
}
