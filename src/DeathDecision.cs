/*
 * Reports death as soon as the controller's health reaches zero or less, so negative hp from
 * overkill also counts.
 */
using UnityEngine;

public class DeathDecision : DecisionEnemy
{
	public DeathDecision() { }

	public override bool Decide(StateControlEnemy controller)
	{
		return DeadOrAlive(controller);
	}

	private bool DeadOrAlive(StateControlEnemy controller)
	{
		if (controller.health.hp <= 0)
		{
			
			return true;
		}
		else
		{
			return false;
		}


	}


}
