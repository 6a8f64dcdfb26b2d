/*
 * After timeAnimation on the second timer, ends the not-found pause and restores the agent's
 * avoidance priority, which the throw attack lowers to 1. playerFound decides whether mystery is
 * cleared or kept set. View primes that timer when the target is within lookRange plus 2.
 */
using UnityEngine;

public class PlayerNotFound : DecisionEnemy
{
	public float timeAnimation;
	public bool playerFound;

	public PlayerNotFound() { }

	public override bool Decide(StateControlEnemy controller)
	{
		return NotFound(controller);
	}

	private bool NotFound(StateControlEnemy controller)
	{
		if (controller.CheckifCountDownElapsed2(timeAnimation))
		{
			if (playerFound == false)
			{
				controller.mystery = false;
				controller.agent.avoidancePriority = controller.currentPriority;
				return true;
			}
			else
			{
				controller.mystery = true;
				controller.agent.avoidancePriority = controller.currentPriority;
				return true;
			}
		}
		return false;
	}

	private void View(StateControlEnemy controller)
	{

		if (controller.chaseTarget == null) return;

		float dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);
		if (dist < controller.enemyStats.lookRange + 2 )
		{
			controller.stateTimeElapsed2 = timeAnimation;
		}
	}
}
