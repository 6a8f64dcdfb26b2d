/*
 * Decides when to give up a chase. A missing target ends the chase at once. A target beyond
 * lookRange must stay away for serchingTime, while behind a wall half that range is enough after a
 * countdown of 1. Within range the timer restarts, and a target in stealth ends the chase in any
 * case.
 */
using UnityEngine;

public class ChaseFailedDecision : DecisionEnemy
{
	private float dist;

	public ChaseFailedDecision() { }

	public override bool Decide(StateControlEnemy controller)
	{
		return Search(controller);
	}

	private bool Search(StateControlEnemy controller)
	{
        try
        {
			// Reading a missing target's position throws, and the catch treats that as a lost
			// target: it clears firtContact and unstops the agent.
			dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);
		}
		catch (System.Exception)
		{
			controller.firtContact = 0;
			controller.agent.isStopped = false;
			return true;
		}
		
		if (dist > (controller.enemyStats.lookRange) && !controller.wallHit)
		{
			if (controller.CheckifCountDownElapsed(controller.enemyStats.serchingTime))
			{
				controller.firtContact = 0;
				return true;
			}
		}		
		else if (dist > (controller.enemyStats.lookRange/2) && controller.wallHit)
		{
			if (controller.CheckifCountDownElapsed(1))
			{
				controller.firtContact = 0;
				return true;
			}
		}
		else
		{
			controller.stateTimeElapsed = 0.0f;
		}
		if (controller.charControler.charModel.IsStealth)
		{
			controller.firtContact = 0;
			return true;
		}

		return false;
	}
}
