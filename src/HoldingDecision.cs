/*
 * Releases a held player after holdingTime by unparenting, re-enabling the agent at its normal
 * speed, and clearing the attack bool and the holding flag.
 */
using UnityEngine;

public class HoldingDecision : DecisionEnemy
{
	public float holdingTime;

	public HoldingDecision() { }

	public override bool Decide(StateControlEnemy controller)
	{
		return Holding(controller);
	}

	private bool Holding(StateControlEnemy controller)
	{
		if (controller.CheckifCountDownElapsed(holdingTime))
		{
			controller.transform.parent = null;
			controller.agent.enabled = true;
			controller.agent.speed = controller.currentSpeed;
			controller.enemyAnimator.animaZombie.SetBool(controller.enemyAnimator.animationParametersBools[0], false);
			controller.holding = false;

			

			// The nested check passes one unit later, for example at 4 when holdingTime is 3. Only
			// then is the 0.1 of zombieHolding returned and the transition taken.
			if (controller.CheckifCountDownElapsed(holdingTime+1)) 
			{ 
				controller.chaseTarget.transform.GetComponent<CharModel>().zombieHolding += 0.1f;
				return true; 
			}
		}

		return false;
	}
}
