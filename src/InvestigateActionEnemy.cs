/*
 * Walks the enabled agent toward misteryTarget and clears mystery once it arrives, which lets
 * BackToPatrolDecisionEnemy end the investigation.
 */
using UnityEngine;

public class InvestigateActionEnemy : EnemyAction
{

    public InvestigateActionEnemy() { }

    public override void Act(StateControlEnemy controller)
    {
        Investigate(controller);
    }

    private void Investigate(StateControlEnemy controller)
    {
        if (controller.agent.enabled == true)
        {
            controller.agent.destination = controller.misteryTarget;
            if (controller.agent.remainingDistance <= controller.agent.stoppingDistance)
            {
                // remainingDistance can read zero while a path is still being computed, so arrival
                // counts only once pathPending is false.
                if (!controller.agent.pathPending)
                {
                    controller.mystery = false;
                }
            }
        }
    }
}
