/*
 * On Start, sets each EnemyStats hp back to its startHP, clearing any multiplier WaveSpawner
 * applied.
 */
using UnityEngine;

public class ResetZombieStats : MonoBehaviour
{
    public EnemyStats[]  enemyStats;

    void Start()
    {
        RestZombieStats();
    }

    public void RestZombieStats()
    {
        for (int i = 0; i < enemyStats.Length; i++)
        {
            enemyStats[i].hp = enemyStats[i].startHP;
        }
    }
}
