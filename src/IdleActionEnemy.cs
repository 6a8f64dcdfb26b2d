/*
 * While idle, restarts the state timer each time idleSoundTime elapses, so the countdown repeats
 * instead of growing.
 */
using UnityEngine;

public class IdleActionEnemy : EnemyAction
{

    public IdleActionEnemy() { }

    public override void Act(StateControlEnemy controller)
    {
        Idle(controller);
    }

    private void Idle(StateControlEnemy controller)
    {
        if (controller.CheckifCountDownElapsed(controller.enemyStats.idleSoundTime))
        {
            controller.stateTimeElapsed = 0.0f;
            
        }
    }
}
