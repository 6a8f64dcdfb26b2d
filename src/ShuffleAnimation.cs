using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShuffleAnimation : MonoBehaviour
{
    public Animator animator;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(IEShuffle());
    }

    IEnumerator IEShuffle()
    {
        // A burst of speed for 0.1 s puts each animator at a random point so copies do not move
        // together.
        animator.speed = Random.Range(0, 2000);
        yield return new WaitForSeconds(0.1f);
        animator.speed = 1f;
    }
}
