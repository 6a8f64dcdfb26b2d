using UnityEngine;

/// <summary>
/// The match's spawn points: teamSpawns[team] is where a team (or, in solo games, a player index)
/// starts; respawns take any of them at random.
/// </summary>
public class SpawnHandler : MonoBehaviour
{
    public Transform[] teamSpawns;

    public Transform GetRandomSpawn()
    {
        return teamSpawns[Random.Range(0, teamSpawns.Length)];
    }
}
