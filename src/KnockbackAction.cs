/*
 * Pushes a character backward for a short real-time burst when one of its two RPCs arrives. The
 * coroutines set knockBack and the force, and LateUpdate applies the push every frame while
 * knockBack is set. KnockBackDamage gives a decaying push. KnockFrontMelee plays a roll sound and
 * gives a constant addForceDash push.
 */
using System.Collections;
using UnityEngine;

public class KnockbackAction : MonoBehaviour
{
    [HideInInspector] public bool knockBack;
    bool knockFront;

    public AudioClip audioRoll;

    public float addForce;
    public float addForceDash;

    public CharModel charModel;

    void LateUpdate()
    {
        if (knockBack)
        {
            // Translate works in local space, so the push follows the character's own back. Decay
            // is per frame: starting at 0.2 and running about 12 frames at 60 fps, the force ends
            // near 0.08.
            transform.Translate(Vector3.back * addForce);

            if (!knockFront)
            {
                addForce -= 0.01f;
            }

            if (charModel != null && charModel.canDash)
            {
                // Clears the agent's path on each pushed frame when the character can dash and its
                // agent is on.
                if (charModel.CharControler.agent.enabled)
                {
                    charModel.CharControler.agent.ResetPath();
                }
            }
        }

    }

    IEnumerator IEKnockBack()
    {
        // Each knockback starts again from the full force that LateUpdate's decay wears down.
        addForce = 0.2f;
        knockBack = true;
        // This is a realtime wait, so the burst length ignores Time.timeScale.
        yield return new WaitForSecondsRealtime(0.2f);

        knockBack = false;
        // knockFront is cleared only here. After a melee knock, the next plain knockback therefore
        // does not decay until it finishes.
        knockFront = false;

    }

    //Knook BAck
    [PunRPC]
    public void KnockBackDamage()
    {
        KoncBackDamageCheck();
    }

    void KoncBackDamageCheck()
    {
        // Stopping first lets a new knock replace one in progress, so an older coroutine cannot
        // end it early.
        StopAllCoroutines();
        StartCoroutine(IEKnockBack());
    }

    // Konck FROTN
    [PunRPC]
    public void KnockFrontMelee()
    {
        KonckFrontCheck();
    }

    void KonckFrontCheck()
    {
        StopAllCoroutines();
        knockFront = true;

        StartCoroutine(IEKnockBackMelee());
    }

    // Corroutine 
    IEnumerator IEKnockBackMelee()
    {
        AudioManager.PlaySFXSource(charModel.aSource, audioRoll, 1);

        addForce = addForceDash;
        knockBack = true;

        yield return new WaitForSecondsRealtime(0.3f);

        knockBack = false;
        addForce = 0.2f;

    }

}
