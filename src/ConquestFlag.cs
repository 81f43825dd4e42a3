using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A conquest flag: a trigger zone that a team takes by holding it alone for the capture time.
/// The master counts the capture for the team, as the team points are sent; a player whose own
/// soldier or tank is inside gets the HUD's capture points.
/// </summary>
public class ConquestFlag : MonoBehaviour
{
    public string ownerTeam = string.Empty;
    public float captureTime = 10f;
    public int capturePoints = 30;
    float currentCaptureTime;
    string capturingTeam;
    List<ConquestSoldier> soldiers = new List<ConquestSoldier>();

    void OnTriggerEnter(Collider other)
    {
        ConquestSoldier soldier = other.GetComponentInParent<ConquestSoldier>();
        if (soldier && !soldiers.Contains(soldier))
        {
            soldiers.Add(soldier);
        }
    }

    void OnTriggerExit(Collider other)
    {
        soldiers.Remove(other.GetComponentInParent<ConquestSoldier>());
    }

    void Update()
    {
        // A soldier that was destroyed inside never sends its exit.
        soldiers.RemoveAll(s => !s);
        List<string> teams = soldiers.Where(s => s.enabled && s.teamName != string.Empty).Select(s => s.teamName).Distinct().ToList();
        if (teams.Count != 1 || teams[0] == ownerTeam)
        {
            capturingTeam = null;
            currentCaptureTime = 0;
            return;
        }
        if (teams[0] != capturingTeam)
        {
            capturingTeam = teams[0];
            currentCaptureTime = 0;
        }
        currentCaptureTime += Time.deltaTime;
        if (currentCaptureTime >= captureTime)
        {
            Capture();
        }
    }

    void Capture()
    {
        ownerTeam = capturingTeam;
        if (PhotonNetwork.isMasterClient)
        {
            ScoreManager sm = WorldManager.worldTransform.GetComponent<ScoreManager>();
            if (ownerTeam == "Red Force")
            {
                sm.pv.RPC("CaptureFlagRed", PhotonTargets.All, sm.redCaptureFlagScore + 1);
            }
            else
            {
                sm.pv.RPC("CaptureFlagBlue", PhotonTargets.All, sm.blueCaptureFlagScore + 1);
            }
        }
        if (soldiers.Any(s => s.enabled && s.teamName == ownerTeam && s.GetComponent<PhotonView>().isMine))
        {
            ScoreHudManager.HudResult("capture", "flag", name, capturePoints, false, false);
        }
    }
}
