/*
 * Spawns a fixed number of networked zombies as Photon scene objects, one every delaySpawn seconds
 * at random spawn points. With auto set, the master client starts when the match starts; otherwise
 * a Player-tagged collider entering the trigger starts it. StartSpawn also tells every client by
 * RPC to disable that trigger collider. When the match ends the object is destroyed, which also
 * stops the running coroutine.
 */
using Ez.Pooly;
using System.Collections;
using UnityEngine;

public class SpawnZombieOnline : MonoBehaviour
{
    public bool auto;
    public Transform[] spawnPoints;
    public GameObject zombie;
    public int amount;
    public float delaySpawn;
    public new Collider collider;
    public PhotonView photonView;

    private void Start()
    {
        if (auto && PhotonNetwork.isMasterClient)
        {
            MatchFSM.OnMatchStarted += StartSpawn;
        }
        MatchFSM.OnMatchEnded += StopSpawn;
    }
    private void OnDestroy()
    {
        MatchFSM.OnMatchStarted -= StartSpawn;
        MatchFSM.OnMatchEnded -= StopSpawn;
    }

    bool stopSpawn;
    IEnumerator IESpawn()
    {
        for (int i = 0; i < amount; i++)
        {
            if (MatchFSM.state == MatchState.ENDED)
                yield break;

            // Integer Random.Range excludes the maximum, so with three spawn points spawnIndex is
            // 0, 1 or 2.
            var spawnIndex = Random.Range(0, spawnPoints.Length);
            PhotonNetwork.InstantiateSceneObject(zombie.name, spawnPoints[spawnIndex].position, Quaternion.identity, 0, null);
            yield return new WaitForSeconds(delaySpawn);
        }
        yield return new WaitForSeconds(0.1f);
    }

    void StartSpawn()
    {
        StartCoroutine(IESpawn());
        photonView.RPC("EnabledTrigger", PhotonTargets.All);
    }

    void StopSpawn()
    {
        stopSpawn = true;
        Destroy(this.gameObject);
    }

    [PunRPC]
    void EnabledTrigger()
    {
        collider.enabled = false;
    }
    private void OnTriggerEnter(Collider collision)
    {
        if (collision.tag == "Player" && !auto)
        {
            StartSpawn();
        }
    }
}
