/*
 * Runs a ranged attack cycle against the chase target. The first time the target enters range, the
 * timer is primed. After that, attacks repeat every attackRate while the target stays within
 * lookEyeRange. A dead target sends the controller to states[1]. Leaving range resets the timer
 * and the contact flag and restores movement speed.
 */
using UnityEngine;
using Ez.Pooly;

public class AttackActionThrow : EnemyAction
{
	public float delayAttack;
	private Collider[] playerDetect;
	private LayerMask mask;

	public AttackActionThrow() { }

	public override void Act(StateControlEnemy controller)
	{
		Attack(controller);
	}

	private void Attack(StateControlEnemy controller)
	{

		if (controller.chaseTarget == null) return;

		float dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);
		controller.dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);

		// The extra unit primes the timer just before attack range. firtContact = 1 limits this
		// priming to once per approach, and it is cleared when the target leaves lookEyeRange.
		if (dist < controller.enemyStats.lookEyeRange + 1 && controller.firtContact == 0)
		{
			controller.stateTimeElapsed2 = controller.enemyStats.attackRate;
			controller.firtContact = 1;
		}

		if (controller.chaseTarget.transform.GetComponent<Health>().hp <= 0)
		{
			controller.TransitionToState(controller.states[1]);
		}
		else
		if (controller.CheckifCountDownElapsed2(controller.enemyStats.attackRate) && dist < controller.enemyStats.lookEyeRange && controller.chaseTarget.transform.GetComponent<Health>().hp > 0)
		{
			controller.stateTimeElapsed2 = 0;
			controller.agent.avoidancePriority = 1;

			controller.stateTimeElapsed2 = 0;
			controller.enemyAnimator.AttackAnimation();

			controller.enemySound.AttackSound();
			// The attack plays with the agent stopped, and EnemyAnimator's attack coroutine
			// resumes the agent after delayAnimationAttack.
			controller.agent.isStopped = true;

		}
		else
		if (dist > controller.enemyStats.lookEyeRange)
		{
			// This branch runs only when the target is beyond lookEyeRange. At exactly
			// lookEyeRange, or in range while the countdown is still running, nothing changes on
			// this call.
			controller.agent.speed = controller.currentSpeed;
			controller.stateTimeElapsed2 = 0;
			controller.firtContact = 0;

		}
	}
}
