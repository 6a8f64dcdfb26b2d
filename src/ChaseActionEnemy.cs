/*
 * Each call aims the NavMesh agent at the chase target's current position. It skips this when
 * there is no target or when the agent is disabled, as it is while holding.
 */
using UnityEngine;

public class ChaseActionEnemy : EnemyAction
{
    public ChaseActionEnemy() { }

    public override void Act(StateControlEnemy controller)
    {
        Chase(controller);
    }

    private void Chase(StateControlEnemy controller)
    {
        if (controller.chaseTarget != null && controller.agent.enabled == true)
        {
            controller.agent.destination = controller.chaseTarget.position;
        }
    }
}
