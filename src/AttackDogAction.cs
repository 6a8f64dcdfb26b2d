/*
 * Runs a melee attack loop. Within lookEyeRange plus one unit, the enemy halts and attacks every
 * attackRate. Beyond that range it clears the attack bool and, once the main state timer's
 * countdown passes, returns to its normal speed. The first-contact step at the end halts the enemy
 * and primes the attack timer on arrival.
 */
using UnityEngine;
using Ez.Pooly;

public class AttackDogAction : EnemyAction
{
	private Collider[] playerDetect;
	private LayerMask mask;

	public AttackDogAction() { }

	public override void Act(StateControlEnemy controller)
	{
		Attack(controller);
	}

	private void Attack(StateControlEnemy controller)
	{
		// A chase target must already be set before this action runs.
		float dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);

		if (controller.CheckifCountDownElapsed2(controller.enemyStats.attackRate)&& dist < controller.enemyStats.lookEyeRange + 1)
		{
			controller.stateTimeElapsed2 = 0;
			controller.enemyAnimator.AttackAnimation();
			controller.enemyAnimator.animaZombie.SetBool(controller.enemyAnimator.animationParametersBools[0], true);
			controller.agent.speed = 0;
		}
		else if (dist > controller.enemyStats.lookEyeRange + 1)
		{

			controller.stateTimeElapsed2 = 0;
			controller.enemyAnimator.animaZombie.SetBool(controller.enemyAnimator.animationParametersBools[0], false);
			controller.firtContact = 0;

			if (controller.CheckifCountDownElapsed(controller.enemyStats.attackRate))
			{
				controller.stateTimeElapsed = 0;
				controller.agent.speed = controller.currentSpeed;
			}
		}
		// Priming comes after the attack check, so it affects the next call; setting speed to 0
		// stops the enemy as soon as it first enters range.
		if (dist < controller.enemyStats.lookEyeRange + 1 && controller.firtContact == 0)
		{
			controller.firtContact = 1;
			controller.stateTimeElapsed2 = controller.enemyStats.attackRate;
			controller.agent.speed = 0;
		}
	}
}
