/*
 * Picks the local player's team on start by counting the other players already on red and on blue,
 * then shows the deployment screens. UI buttons call the act_ methods. DeploySoldier instantiates
 * the class prefab over the network at a random child of the chosen team object and sends its team
 * and rank to all clients. DeployPlane uses DeploySoldier for the pilot, then spawns the plane
 * above it and puts the pilot inside.
 */
using UnityEngine;

/// <summary>
/// Puts the local player in the team with fewer players and deploys its soldier, or a plane with
/// its pilot, at one of the team's spawn points. A team is its scene object, "Red Force" or
/// "Blue Force", whose children are the spawn points. Prefabs are named after the type enums.
/// </summary>
public class DeploymentManager : MonoBehaviour
{
    /// <summary>
    /// Static, so other scripts can read the local team object. It is set in Start, before any
    /// deployment.
    /// </summary>
    public static Transform myTeam;
    public Transform redTeam;
    public Transform blueTeam;
    public float planeSpawnHeight = 100f;
    PlayerHealth mySoldier;

    void Start()
    {
        int redPlayers = 0;
        int bluePlayers = 0;
        foreach (PhotonPlayer p in PhotonNetwork.playerList)
        {
            if (p == PhotonNetwork.player)
            {
                continue;
            }
            if (p.GetTeam() == PunTeams.Team.red)
            {
                redPlayers++;
            }
            else if (p.GetTeam() == PunTeams.Team.blue)
            {
                bluePlayers++;
            }
        }
        // Ties go to red: 2 red and 2 blue gives red, while 3 red and 2 blue gives blue. Players
        // with no team count for neither side.
        bool isRed = redPlayers <= bluePlayers;
        PhotonNetwork.player.SetTeam(isRed ? PunTeams.Team.red : PunTeams.Team.blue);
        myTeam = isRed ? redTeam : blueTeam;
        ResetDeployment();
    }

    public void ResetDeployment()
    {
        ScoreManager.deploymentMainScreen.SetActive(true);
        ScoreManager.deploymentScreen.SetActive(true);
        WorldManager.btn_suicide.SetActive(false);
    }

    public void act_DeployAssault()
    {
        DeploySoldier(SetupSoldierStats.SoldierType.assault);
    }

    public void act_DeployMedic()
    {
        DeploySoldier(SetupSoldierStats.SoldierType.medic);
    }

    public void act_DeployHeavy()
    {
        DeploySoldier(SetupSoldierStats.SoldierType.heavy);
    }

    public void act_DeploySniper()
    {
        DeploySoldier(SetupSoldierStats.SoldierType.sniper);
    }

    public void act_DeployFighter()
    {
        DeployPlane(SetupPlaneStats.PlaneType.fighter);
    }

    public void act_DeployFighterBomber()
    {
        DeployPlane(SetupPlaneStats.PlaneType.fighterbomber);
    }

    public void act_DeployBomber()
    {
        DeployPlane(SetupPlaneStats.PlaneType.bomber);
    }

    public void act_Suicide()
    {
        // Unity's bool check on mySoldier is also false once the soldier object has been
        // destroyed.
        if (mySoldier && !mySoldier.isDead)
        {
            mySoldier.pv.RPC("Suicide", PhotonTargets.All);
        }
    }

    GameObject DeploySoldier(SetupSoldierStats.SoldierType soldierType)
    {
        // Random.Range with ints excludes its upper bound, so any child from 0 to childCount - 1
        // can be picked.
        Transform spawnPoint = myTeam.GetChild(Random.Range(0, myTeam.childCount));
        GameObject soldier = PhotonNetwork.Instantiate(soldierType.ToString(), spawnPoint.position, spawnPoint.rotation, 0);
        mySoldier = soldier.GetComponent<PlayerHealth>();
        mySoldier.deploymentManager = this;
        soldier.GetComponent<SetupSoldierStats>().SetupMySoldier();
        // AllBuffered means players who join later also receive the team mesh and the rank.
        mySoldier.pv.RPC("SetTeamMesh", PhotonTargets.AllBuffered, myTeam.name, PhotonNetwork.player.NickName);
        mySoldier.pv.RPC("SetRankImage", PhotonTargets.AllBuffered, GetComponent<LevelingManager>().currentLevel.level);
        // These lines point the HUD, the UI and the current camera at the new soldier.
        ScoreHudManager.myVehicle = "soldier";
        ScoreManager.SetNewUI(soldier.GetComponent<PlayerVehicleManager>().soldierUI);
        WorldManager.currentCamera = mySoldier.playerCam.transform;
        return soldier;
    }

    void DeployPlane(SetupPlaneStats.PlaneType planeType)
    {
        GameObject pilot = DeploySoldier(SetupSoldierStats.SoldierType.assault);
        // The plane spawns planeSpawnHeight above the pilot (100 units by default), facing the
        // pilot's direction.
        Vector3 position = pilot.transform.position + Vector3.up * planeSpawnHeight;
        GameObject plane = PhotonNetwork.Instantiate(planeType.ToString(), position, pilot.transform.rotation, 0);
        pilot.GetComponent<PlayerVehicleManager>().EnterPlane(plane.GetComponent<PlaneNetwork>());
    }
}
