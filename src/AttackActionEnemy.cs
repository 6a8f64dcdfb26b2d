/*
 * Drives a repeating enemy attack, using the controller's second timer and its firtContact flag as
 * state kept across frames. Inside lookEyeRange, once CheckifCountDownElapsed2 passes for
 * attackRate, the agent stops, the timer is zeroed, and the animation, sound and delayed hit
 * start. A target with no health sends the controller to states[1].
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/Actions/Attack Enemy")]
public class AttackActionEnemy : EnemyAction {

	
	public float delayAttack;

	Collider[] playerDetect;
	LayerMask mask;


	public override void Act(StateControlEnemy controller)
	{
		Attack(controller);
	}

	void Attack(StateControlEnemy controller)
	{
		if (controller.chaseTarget == null)
			return;

		float dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);
		controller.dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);


		// The first entry into lookEyeRange + 1 presets the timer to attackRate instead of zero;
		// firtContact stops this repeating until the reset below clears it.
		if (dist < controller.enemyStats.lookEyeRange + 1 && controller.firtContact == 0)
		{
			controller.stateTimeElapsed2 = controller.enemyStats.attackRate;
			controller.firtContact = 1;
		}

		if (controller.chaseTarget.transform.GetComponent<Health>().hp <= 0)
		{
			controller.TransitionToState(controller.states[1]);
		}

		if (controller.CheckifCountDownElapsed2(controller.enemyStats.attackRate) &&
			dist < controller.enemyStats.lookEyeRange &&
			controller.chaseTarget.transform.GetComponent<Health>().hp > 0)
		{
			if (controller.agent.enabled)
			{
				controller.agent.isStopped = true;
				controller.agent.avoidancePriority = 1;

				controller.stateTimeElapsed2 = 0;
				controller.enemyAnimator.AttackAnimation();
				controller.enemySound.AttackSound();

				if (!controller.chaseTarget.transform.GetComponent<CharModel>().immortalChar)
				{
					controller.StartCoroutine(controller.DelayHit(delayAttack));
				}
			}
		}
		else if (dist > controller.enemyStats.lookEyeRange + 2)
		{
			// The reset radius is wider than the attack one: with lookEyeRange 2 the enemy attacks
			// under 2 and resets only beyond 4, so between 2 and 4 nothing changes.
			controller.agent.speed = controller.currentSpeed;
			controller.stateTimeElapsed2 = 0;

			controller.enemyAnimator.animaZombie.SetBool(controller.enemyAnimator.animationParametersBools[0], false);
			controller.firtContact = 0;

			if (controller.agent.enabled)
			{
				controller.agent.isStopped = false;
			}
		}


	}

}
