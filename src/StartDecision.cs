/*
 * Picks the enemy's first state from whichStartedState. A value of 1 sets the Patrol bool and
 * returns true; any other value sets Idle and returns false. Only one bool is turned on, and the
 * other is left as it was.
 */
using UnityEngine;

public class StartDecision : DecisionEnemy
{

    public StartDecision() { }

    public override bool Decide(StateControlEnemy controller)
    {
        return StartState(controller);
    }

    private bool StartState(StateControlEnemy controller)
    {       

        if (controller.whichStartedState == 1)
        {
            controller.enemyAnimator.animaZombie.SetBool("Patrol", true);
            return true;
        }
        else
        {
            controller.enemyAnimator.animaZombie.SetBool("Idle", true);
            return false;
        }
    }
}
