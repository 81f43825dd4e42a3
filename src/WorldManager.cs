using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The battle scene's World object. Awake copies the serialized fields into statics, as
/// ScoreHudManager does, and resumes the network messages that MenuManager paused while scene 2
/// loaded. Shows the kill notifications and goes back to the menu when the connection drops.
/// </summary>
public class WorldManager : MonoBehaviour
{
    public static Transform worldTransform;
    public static Image img_vignette;
    [SerializeField]
    Image s_img_vignette;
    public static Color vignetteBlack;
    [SerializeField]
    Color s_vignetteBlack;
    public static Color vignetteRed;
    [SerializeField]
    Color s_vignetteRed;
    public static Transform currentCamera;
    [SerializeField]
    Transform s_currentCamera;
    public static GameObject btn_suicide;
    [SerializeField]
    GameObject s_btn_suicide;

    public Text txt_notification;
    public Color redColor;
    public Color blueColor;

    void Awake()
    {
        worldTransform = transform;
        img_vignette = s_img_vignette;
        vignetteBlack = s_vignetteBlack;
        vignetteRed = s_vignetteRed;
        currentCamera = s_currentCamera;
        btn_suicide = s_btn_suicide;
        PhotonNetwork.isMessageQueueRunning = true;
    }

    /// <summary>
    /// Shows "killer killed victim" for the given milliseconds, in the killer's team colour.
    /// </summary>
    [PunRPC]
    public void AddNotification(int time, string killer, string victimTeam, string victim)
    {
        txt_notification.text = killer + " killed " + victim;
        txt_notification.color = victimTeam == "Red Force" ? blueColor : redColor;
        StopCoroutine("HideNotification");
        StartCoroutine("HideNotification", time);
    }

    IEnumerator HideNotification(int time)
    {
        yield return new WaitForSeconds(time / 1000f);
        txt_notification.text = string.Empty;
    }

    void OnDisconnectedFromPhoton()
    {
        SceneManager.LoadScene(0);
    }
}
