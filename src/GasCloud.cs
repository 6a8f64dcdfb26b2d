/*
 * Plays the GasParticle animation on every assigned cloud animator when the match starts, and
 * unsubscribes when destroyed.
 */
using UnityEngine;

public class GasCloud : MonoBehaviour
{
    public Animator[] cloudAnimators;

    void Start()
    {
        MatchFSM.OnMatchStarted += StartGas;
        
    }

    void OnDestroy()
    {
        MatchFSM.OnMatchStarted -= StartGas;
    }

    public void StartGas()
    {
        for(int i = 0; i < cloudAnimators.Length; i++)
        {
            cloudAnimators[i].Play("GasParticle");
        }
    }
}
