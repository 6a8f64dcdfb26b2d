/// <summary>
/// One group of an EnemySpawner: which networked enemies (their names are the prefab names the
/// multiplayer service instantiates), how many, in order or at random, and when.
/// </summary>
[System.Serializable]
public class SpawnMode
{
    /// <summary>
    /// The zombie prefabs, named as the spawners name them (SpawnTrigger).
    /// </summary>
    public enum Enemy
    {
        Zombie,
        ZombieSlow,
        ZombieFast,
        FatZombie,
        BodyBuilderZombie,
    }
    public Enemy[] enemies;
    public int amount;
    public bool isRandom;
    /// <summary>
    /// Seconds between two spawns.
    /// </summary>
    public float delayToNextSpawn;
    /// <summary>
    /// Match time, in seconds, at which a PROGRESSIVE spawner starts this group.
    /// </summary>
    public int timeFactor;
}
