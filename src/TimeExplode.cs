/*
 * Kills an enemy after it spends a set time in one particular state. While its explodeZombie flag
 * is set, the mesh also flashes red faster and faster. UpdateBomb restarts itself after each pass,
 * so the flashing keeps running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeExplode : MonoBehaviour
{
    private StateControlEnemy stateControl;
    public float timeExplode;
    private float currentTimeExplode;
    public MeshRenderer mesh;
    public Material normal;
    public Material red;
    private float timedelay = 0.21f;

    private IEnumerator UpdateBomb(){

        yield return new WaitForSeconds(0.01f);
        Debug.Log("ExplodeZombie");

        if (stateControl.explodeZombie)
        {
            // Each flash cycle shortens the wait by 0.01 s: 0.20, then 0.19, and so on.
            timedelay -= 0.01f;

            mesh.material = red;
            yield return new WaitForSeconds(timedelay);
            mesh.material = normal;
            yield return new WaitForSeconds(timedelay);
        }

        yield return new WaitForSeconds(0);
        StartCoroutine(UpdateBomb());
    }

    void Start()
    {
        stateControl = GetComponent<StateControlEnemy>();
    }

    private void OnEnable()
    {
        mesh.material = normal;
        StartCoroutine(UpdateBomb());
        // Resetting after the coroutine starts is enough, because UpdateBomb waits before it first
        // reads timedelay.
        timedelay = 0.21f;
    }

    private void LateUpdate()
    {
        // The timer only advances in the state named at index 4 of stateNames. With timeExplode 3,
        // the enemy dies after 3 seconds there and the timer resets.
        if (stateControl.currentState.name == stateControl.stateNames[4])
        {
            currentTimeExplode += Time.deltaTime;
            if (currentTimeExplode >= timeExplode)
            {
                stateControl.health.hp = 0;
                mesh.material = red;
                stateControl.Death();
                currentTimeExplode = 0;
            }
        }
    }
}
