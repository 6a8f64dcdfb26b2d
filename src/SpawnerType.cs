/// <summary>
/// How an EnemySpawner works: PROGRESSIVE spawns each SpawnMode when the match time reaches its
/// timeFactor; REPEATED keeps a population topped up from the match start.
/// </summary>
public enum SpawnerType
{
    PROGRESSIVE,
    REPEATED,
}
