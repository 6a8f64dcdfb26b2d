/*
 * With closeOrFar set, returns true when the eye is within lookRange of the chase target.
 * Otherwise it returns true when the distance is at or beyond lookEarRange. One asset type thus
 * serves both approach and escape checks.
 */
using UnityEngine;

public class PerceiveDecision : DecisionEnemy
{
	public bool closeOrFar;

	public PerceiveDecision() { }

	public override bool Decide(StateControlEnemy controller)
	{
		return Perceive(controller);
	}

	private bool Perceive(StateControlEnemy controller)
	{
		float dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);	

		if (closeOrFar)
		{
			if (dist <= controller.enemyStats.lookRange)
			{				
				return true;
			}
		}
		else
		{
			if (dist >= controller.enemyStats.lookEarRange)
			{			
				return true;
			}
		}
		return false;
	}
}
