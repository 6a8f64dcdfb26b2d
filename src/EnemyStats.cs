/*
 * Data asset holding an enemy's tuning values: starting and current hit points, speed and priority
 * ranges, damage, timings and look ranges.
 */
using UnityEngine;

public class EnemyStats : ScriptableObject
{
    public int startHP;
    public int hp;
	public float maxSpeed;
	public float minSpeed;
	public int prioridadeMax;
	public int prioridadeMin;
    public int damage;
    public int idleOrPatrol;

    public float attackRate;
    public float serchingTime;
    public float idleTime;
    public float idleSoundTime;

    public float lookEarRange;
    public float lookEyeRange;
    public float lookRange;
    public float deathTime;
}
