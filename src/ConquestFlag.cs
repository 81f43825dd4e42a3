using System.Collections.Generic;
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
        for (int i = soldiers.Count - 1; i >= 0; i--)
        {
            if (!soldiers[i])
            {
                soldiers.RemoveAt(i);
            }
        }
        List<string> teams = new List<string>();
        foreach (ConquestSoldier soldier in soldiers)
        {
            if (soldier.enabled && soldier.teamName != string.Empty && !teams.Contains(soldier.teamName))
            {
                teams.Add(soldier.teamName);
            }
        }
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
        foreach (ConquestSoldier soldier in soldiers)
        {
            if (soldier.enabled && soldier.teamName == ownerTeam && soldier.GetComponent<PhotonView>().isMine)
            {
                ScoreHudManager.HudResult("capture", "flag", name, capturePoints, false, false);
                break;
            }
        }
    }
}
