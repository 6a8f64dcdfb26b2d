/*
 * Records whether a Player-tagged collider is inside this trigger; WaveSpawner only picks spawn
 * points whose freeSpawn is false.
 */
using UnityEngine;

public class DetectSpawn : MonoBehaviour
{
    public bool freeSpawn;

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            freeSpawn = true;
        }
    }

    /// <summary>
    /// This sets the flag again on every physics step, so it stays true while the player remains
    /// inside.
    /// </summary>
    void OnTriggerStay(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            freeSpawn = true;
        }
    }

    void OnTriggerExit(Collider collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            freeSpawn = false;
        }
    }
}
