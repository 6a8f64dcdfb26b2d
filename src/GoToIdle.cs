/*
 * Triggers the idle state when PatrolActionEnemy has set idleOrPatrol to 1. That happens on
 * arrival when there is a single waypoint, or on a one-in-ten roll when there are several.
 * SetUpAnimation sets Idle on and the other listed state bools off.
 */
using UnityEngine;

public class GoToIdle : DecisionEnemy
{
    public GoToIdle() { }

    public override bool Decide(StateControlEnemy controller)
    {
        return Idle(controller);
    }

    private bool Idle(StateControlEnemy controller)
    {
        if (controller.idleOrPatrol == 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void SetUpAnimation(StateControlEnemy controller)
    {
        controller.enemyAnimator.animaZombie.SetBool("Idle", true);
        controller.enemyAnimator.animaZombie.SetBool("NotFound", false);
        controller.enemyAnimator.animaZombie.SetBool("Listen", false);
        controller.enemyAnimator.animaZombie.SetBool("Investigate", false);
        controller.enemyAnimator.animaZombie.SetBool("Patrol", false);
    }
}
