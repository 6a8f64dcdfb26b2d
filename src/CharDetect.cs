/*
 * Collects what a melee sensor touches into the shared CharPhysics. A Zombie or Player entering
 * sets meleeTarget and adds its knockback handler, and zombies also add their state controller.
 * RPCMeleeAttack later hits what was collected and StopMelee clears it. A zombie leaving removes
 * its entries again.
 */
using UnityEngine;

public class CharDetect : MonoBehaviour
{
    public CharPhysics charPhysics;
    private bool isMi = true;

    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Zombie") || collision.gameObject.CompareTag("Player"))
        {
            charPhysics.meleeTarget = collision.gameObject;
            charPhysics.knockbackAction.Add(collision.GetComponentInParent<KnockbackAction>());

            if (collision.gameObject.CompareTag("Zombie"))
            {
                charPhysics.stateControlEnemyMelee.Add(collision.GetComponent<StateControlEnemy>());
            }

            // Also keeps the target's InteractiveItems when it has one.
            if (charPhysics.meleeTarget != null && charPhysics.meleeTarget.GetComponent<InteractiveItems>() != null)
            {
                charPhysics.interactiveItemsMelee = charPhysics.meleeTarget.GetComponent<InteractiveItems>();
            }
        }

        // A player already added above is not added a second time.
        if (collision.gameObject.CompareTag("Player") && !charPhysics.knockbackAction.Contains(collision.GetComponentInParent<KnockbackAction>()))
        {
            charPhysics.knockbackAction.Add(collision.GetComponentInParent<KnockbackAction>());
        }
    }

    private void OnTriggerExit(Collider collision)
    {
        // Only zombie exits clear meleeTarget and the lists.
        if (collision.gameObject.CompareTag("Zombie"))
        {
            charPhysics.meleeTarget = null;
            charPhysics.interactiveItemsMelee = null;
            charPhysics.knockbackAction.Remove(collision.GetComponentInParent<KnockbackAction>());

            if (collision.gameObject.CompareTag("Zombie"))
            {
                charPhysics.stateControlEnemyMelee.Remove(collision.GetComponent<StateControlEnemy>());
            }
        }
    }
}
