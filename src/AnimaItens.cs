using UnityEngine;

/// <summary>
/// Hit reaction of a prop: plays one of its hit animations at random when a bullet reaches it.
/// </summary>
public class AnimaItens : MonoBehaviour
{
    public Animator animator;
    public string[] hitAnimations;

    public void RandomAnimationHit()
    {
        animator.Play(hitAnimations[Random.Range(0, hitAnimations.Length)]);
    }
}
