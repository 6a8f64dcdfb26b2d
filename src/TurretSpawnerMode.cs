using UnityEngine;

/// <summary>
/// One spawn of a TurretSpawner: the pooled prefab, where it appears, and the wait before the
/// next one.
/// </summary>
[System.Serializable]
public class TurretSpawnerMode
{
    public Transform prefab;
    public Transform spawnerTransform;
    public float delay;
}
