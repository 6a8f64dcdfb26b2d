/*
 * After 0.4 s of real time, spawns one of each listed pool item here, then 0.1 s later despawns
 * every clone of the given pool extension; real-time waits ignore timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ez.Pooly;

public class PoolyRestart : MonoBehaviour
{
    public PoolyExtension pooly;
    public string[] poolyObjects;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(IEPooly());
    }

    IEnumerator IEPooly()
    {
        yield return new WaitForSecondsRealtime(0.4f);
        for (int i = 0; i < poolyObjects.Length; i++)
        {
            Pooly.Spawn(poolyObjects[i], transform.position, Quaternion.identity);
        }
        yield return new WaitForSecondsRealtime(0.1f);
        Pooly.DespawnAllClonesFromPoolExtension(pooly);
    }
}
