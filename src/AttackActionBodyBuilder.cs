/*
 * Runs a one-shot enemy attack. It fires when the chase target is inside lookEyeRange of the eye,
 * still has health, and the controller's mystery flag is set. It clears that flag, so it fires
 * once until something sets the flag again, then starts the dash, animation, delayed hit and
 * sound.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/Actions/Attack Body Builder")]
public class AttackActionBodyBuilder : EnemyAction {


	public float delayAttack;
	bool attack;


	public override void Act(StateControlEnemy controller)
	{
		Attack(controller);
	}

	void Attack(StateControlEnemy controller)
	{
		float dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);
		controller.dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);


		if (dist < controller.enemyStats.lookEyeRange 
			&& controller.chaseTarget.transform.GetComponent<Health>().hp > 0
			&& controller.mystery)
		{
			controller.mystery = false;
			controller.dash = true;
			controller.agent.avoidancePriority = 1;
			controller.enemyAnimator.AttackAnimation();


			// Immortal targets still get the animation and sound but no DelayHit.
			if (!controller.chaseTarget.transform.GetComponent<CharModel>().immortalChar)
			{
				controller.StartCoroutine(controller.DelayHit(delayAttack));
			}

			controller.enemySound.AttackSound();

			controller.transform.LookAt(controller.chaseTarget);

		}
	}
}
