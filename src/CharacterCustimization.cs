/*
 * Sets up a soldier's team and looks across the network. SetTeamMesh passes the team to the
 * health, soldier and vehicle components. On the owning client only, it also rolls the random
 * props and broadcasts SetProps, so every client shows the same ones. SetProps keeps the rolled
 * values, and the master client resends them with the team to each player who joins later.
 * SetLevelCloths swaps helmet and clothing objects by level.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class CharacterCustimization : MonoBehaviour
{
    public string myTeam;
    [SerializeField] ConquestSoldier conquestSoldier;
    [SerializeField] PlayerHealth ph;
    [SerializeField] PlayerVehicleManager playerVehicleManager;
    [SerializeField] List<GameObject> beards;
    [SerializeField] GameObject puro;
    [SerializeField] List<GameObject> level4cloths;
    [SerializeField] List<GameObject> level6cloths;
    [SerializeField] List<GameObject> helmets;

    /// <summary>
    /// Last values received by SetProps, kept so OnPhotonPlayerConnected can resend them to a late
    /// joiner.
    /// </summary>
    int _rndpuro;
    int _rndbeard;

    [PunRPC]
    public void SetTeamMesh(string team, string playerName)
    {
        gameObject.name = playerName;
        myTeam = team;
        conquestSoldier.teamName = team;
        ph.SetColor(team);
        playerVehicleManager.myTeam = team;

        if(ph.pv.isMine)
        {
            // The integer Random.Range excludes its upper bound, so this is 0–99 and the beard
            // index is a valid list position.
            int rndpuro = Random.Range(0, 100);
            int rndbeard = Random.Range(0, beards.Count);
            ph.pv.RPC("SetProps", PhotonTargets.All, rndpuro, rndbeard);
        }
    }

    [PunRPC]
    public void SetProps(int rndpuro, int rndbeard)
    {
        _rndpuro = rndpuro;
        _rndbeard = rndbeard;

        // Rolls 0–20 show puro, which is 21 of the 100 possible values.
        puro.SetActive(rndpuro <= 20 ? true : false);

        // An index outside the list leaves every beard unchanged.
        if (rndbeard >= 0 && rndbeard < beards.Count)
        {
            beards[rndbeard].SetActive(true);
        }
    }

    public void SetLevelCloths(int level)
    {
        // Levels 3–5 hide the first helmet and show the level-4 clothes. Level 6 also shows the
        // level-6 clothes and hides the second helmet. Other levels change nothing.
        if(level == 3 || level == 4 || level == 5)
        {
            helmets[0].SetActive(false);

            foreach(GameObject _g in level4cloths)
            {
                _g.SetActive(true);
            }
        }
        else if(level == 6)
        {
            helmets[0].SetActive(false);

            foreach (GameObject _g in level4cloths)
            {
                _g.SetActive(true);
            }

            foreach(GameObject _g in level6cloths)
            {
                _g.SetActive(true);
            }

            helmets[1].SetActive(false);
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient)
        {
            ph.pv.RPC("SetTeamMesh", newPlayer, myTeam, gameObject.name);
            ph.pv.RPC("SetProps", newPlayer, _rndpuro, _rndbeard);
        }
    }
}
