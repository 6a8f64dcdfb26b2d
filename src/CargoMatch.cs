/*
 * When the match starts, waits three seconds, then the master client spawns two "Cargo" scene
 * objects at the two spawn points and sends a buffered RPC. Each client's handler polls until two
 * TrainPath objects exist, parents them to the spawn points, gives each a team and a waypoint
 * line, and listens for the end of its path. When a cargo finishes, the master reports that
 * cargo's team as winner.
 */
using System.Collections;
using UnityEngine;

public class CargoMatch : MonoBehaviour
{
    public TrainPath[] cargos;
    public Transform[] waypointsLine1, waypointsLine2;
    public Transform[] cargosSpawn;
    private PhotonView view;
    public MultiplayerMatch multiplayerMatch;

    /// <summary>
    /// Draws both waypoint lines in the editor's scene view.
    /// </summary>
    void OnDrawGizmos()
    {
        iTween.DrawPath(waypointsLine1);
        iTween.DrawPath(waypointsLine2);
    }

    void Start()
    {
        view = gameObject.GetPhotonView();
        MatchFSM.OnMatchStarted += StartCargo;
    }

    void OnDestroy()
    {
        MatchFSM.OnMatchStarted -= StartCargo;
    }

    private void StartCargo()
    {
        Debug.Log("EVENT CARGO MATCH in 3");
        StartCoroutine(StartCargoRoutine());
    }

    private IEnumerator StartCargoRoutine()
    {
        Debug.Log("STARTING CARGO MATCH in 3");
        yield return new WaitForSeconds(3);
        CreateCargos();
    }

    public void CreateCargos()
    {
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.InstantiateSceneObject("Cargo", cargosSpawn[0].position, Quaternion.identity, 0, null);
            PhotonNetwork.InstantiateSceneObject("Cargo", cargosSpawn[1].position, Quaternion.identity, 0, null);
            // Sent once, by the master: every client, including late joiners through buffering,
            // attaches the cargos locally once.
            multiplayerMatch.photonView.RPC("SetupCargoPosition", PhotonTargets.AllBuffered, new object[] { });
        }
    }

    [PunRPC]
    void SetupCargoPosition()
    {
        StartCoroutine(SetupCargoRoutine());
    }

    IEnumerator SetupCargoRoutine()
    {
        // Network-spawned objects can arrive after the RPC runs, so this polls every 0.2 seconds
        // until both exist.
        while (FindObjectsOfType<TrainPath>().Length < 2)
        {
            yield return new WaitForSeconds(.2f);
        }
        cargos = FindObjectsOfType<TrainPath>();
        cargos[0].transform.parent = cargosSpawn[0];
        cargos[0].transform.localPosition = Vector3.zero;
        cargos[0].team = 1;
        cargos[0].path = waypointsLine1;
        cargos[0].onPathEnded += CargoFinish;

        cargos[1].transform.parent = cargosSpawn[1];
        cargos[1].transform.localPosition = Vector3.zero;
        cargos[1].path = waypointsLine2;
        cargos[1].team = 2;
        cargos[1].onPathEnded += CargoFinish;
    }

    void CargoFinish(TrainPath train)
    {
        // Every client hooks onPathEnded, so only the master declares the winner.
        if (PhotonNetwork.isMasterClient)
        {
            multiplayerMatch.SetupWinner(train.team, 15, 15, "Cargo");
        }
    }
}
