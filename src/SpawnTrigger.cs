/*
 * Starts a PoolySpawner after delayStart seconds of real time, when a Player-tagged collider
 * enters the trigger or SpawnZombie is called. With onGate set, it also hooks the linked Gate's
 * AddTick to the death of each zombie-type object Pooly spawns. It unhooks about five seconds
 * after spawning begins.
 */
using Ez.Pooly;
using System.Collections;
using UnityEngine;
public class SpawnTrigger : MonoBehaviour
{
    public PoolySpawner poolySpawner;
    public float delayStart;
    public float spawnInterval;
    public bool onGate;
    public Gate gate;
    void SetupGate()
    {
        Pooly.OnPoolySpawned += OnEnemySpawned;
    }
    void OnEnemySpawned(Transform enemy, string prefabName)
    {
        if (prefabName == "Zombie" | prefabName == "ZombieSlow" || prefabName == "ZombieFast" || prefabName == "FatZombie" || prefabName == "BodyBuilderZombie")
        {
            enemy.gameObject.GetComponent<Health>().onDeath += gate.AddTick;
        }
    }
    IEnumerator IESpawn()
    {
        if (gate != null)
        {
            gate.gateStart = true;
        }
        // Real-time waits keep this schedule running even when timeScale is zero.
        yield return new WaitForSecondsRealtime(delayStart);
        poolySpawner.StartSpawn();
        poolySpawner.spawnAtRandomIntervalMinimum = spawnInterval;
        yield return new WaitForSecondsRealtime(5f);
        if (Pooly.OnPoolySpawned != null)
        {
            Pooly.OnPoolySpawned -= OnEnemySpawned;
        }
    }
    public void SpawnZombie()
    {
        StartCoroutine(IESpawn());
        if (onGate)
        {
            SetupGate();
        }
    }
    void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("Player"))
        {
            SpawnZombie();
        }
    }
}
