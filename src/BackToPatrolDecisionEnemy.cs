/*
 * Returns true once the controller's mystery flag is cleared, meaning nothing is left to
 * investigate. It also resets firtContact so that the next encounter primes attacks from the
 * start.
 */
using UnityEngine;

public class BackToPatrolDecisionEnemy : DecisionEnemy
{
    public BackToPatrolDecisionEnemy() { }

    public override bool Decide(StateControlEnemy controller)
    {
        return BackToPatrol(controller);
    }

    private bool BackToPatrol(StateControlEnemy controller)
    {
        if (controller.mystery == false)
        {
            controller.firtContact = 0;
            return true;
        }
        return false;
    }
}
