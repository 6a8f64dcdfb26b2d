/*
 * Runs survival waves. When HudManager fires gameStart, it spawns the current wave's enemies one
 * by one from pooled objects at a randomly chosen free spawn point. StartWave, called from
 * outside, advances to the next wave. After the last entry in waves, it wraps to the first and
 * raises every EnemyStats hp to a further multiple of startHP. tick indexes waves, while
 * numberWave keeps counting for the UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;

public class WaveSpawner : MonoBehaviour
{
    public Transform[]      spawnsPoints;
    public DetectSpawn[]    detectSpawns;
    public EnemyStats[]     enemyStats;

    [HideInInspector]
    public List<Transform>  spawnsFree;
    [HideInInspector]
    public Transform        currentSpawn;

    [Header("Waves")]
    public Wave[]           waves;
    public int              tick;
    public int              numberWave;
    public int              multiplyHP;

    public WaveUI           waveUI;

    public HudManager       hudManager;

    void Start()
    {
        currentSpawn = spawnsPoints[0];
        CheckFreeSpawn();
        multiplyHP  = 1;
        waveUI      = (WaveUI) FindObjectOfType (typeof(WaveUI));

        hudManager  = (HudManager) FindObjectOfType(typeof(HudManager));

        hudManager.gameStart += StartSurvival;
    }

    IEnumerator StartSpawnCycle()
    {
        waveUI.UpdateWaveText(numberWave);
        // This tells the UI how many enemies this wave contains.
        waveUI.tickNextWave = waves[tick].enemies.Length;

        yield return new WaitForSeconds(1.0f);

        for (int i = 0; i < waves[tick].enemies.Length; i++)
        {
            // The enum name is used as the Pooly item name, so each Wave.Type value must match a
            // pool entry.
            Pooly.Spawn(waves[tick].enemies[i].ToString(), currentSpawn.position, Quaternion.identity);

            yield return new WaitForSeconds(waves[tick].delayNextEnemy);
        }
    }

    void CheckFreeSpawn()
    {
        // detectSpawns must line up index by index with spawnsPoints. At least one point must be
        // free, because with an empty list Random.Range(0, 0) returns 0 and the index below fails.
        spawnsFree.Clear();

        for(int i = 0; i < spawnsPoints.Length; i++)
        {
            if(detectSpawns[i].freeSpawn == false)
            {
                spawnsFree.Add(spawnsPoints[i]);
            }
        }

        int random = Random.Range(0, spawnsFree.Count);

        currentSpawn = spawnsFree[random];
    }

    void AddHPZombie()
    {
        multiplyHP++;

        for(int i = 0; i < enemyStats.Length; i++)
        {
            // For example, with startHP 100, after the second wrap multiplyHP is 3, so hp becomes
            // 300.
            enemyStats[i].hp = enemyStats[i].startHP * multiplyHP;
        }
    }

    void StartSurvival()
    {
        StartCoroutine(StartSpawnCycle());
    }

    public void StartWave()
    {
        CheckFreeSpawn();
        waveUI.uiEndWave.SetActive(false);

        numberWave++;
        tick++;

        if (tick >= waves.Length)
        {
            AddHPZombie();

            tick = 0;
        }
        StartCoroutine(StartSpawnCycle());
    }
}
[System.Serializable]
public class Wave
{
    public enum Type
    {
        Zombie,
    }
    public Type[] enemies;
    /// <summary>
    /// This is the number of whole seconds waited between spawning one enemy and the next.
    /// </summary>
    public int delayNextEnemy;
}
