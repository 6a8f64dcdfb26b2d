/*
 * Runs a charging enemy through a repeating cycle. While waiting, it stands still and turns toward
 * its chase target. Once the attackRate countdown elapses, it records the target's position and
 * dashes there at dashSpeed. Coming within 2 units ends the dash by setting the controller's dash
 * flag, which AnalyzeDecision reads as its transition condition. The controller's dashing, dash
 * and mystery flags carry the cycle from one call to the next.
 */
using UnityEngine;

public class AnalyzeAction : EnemyAction
{
	public float dashSpeed;
	public float followspeed;
	public float dist;

	public AnalyzeAction() { }

	public override void Act(StateControlEnemy controller)
	{
		Analyze(controller);
	}

	private void Analyze(StateControlEnemy controller)
	{

		// dist is measured to the position stored when the dash began, not to where the target is
		// now, so the dash does not follow a moving target.
		dist = Vector3.Distance(controller.misteryTarget, controller.transform.position);

		// A dash cut short by a strike leaves the enemy's flag set, so it is cleared at the start of
		// each cycle.
		if (controller.dash == false && controller.stateTimeElapsed < controller.enemyStats.attackRate)
		{
			controller.dashing = false;
		}

		if (controller.dashing == true && controller.dash == false)
		{
			controller.agent.destination = controller.misteryTarget;
			controller.agent.speed = dashSpeed;
			controller.mystery = true;
			controller.enemyAnimator.animaZombie.SetBool("Chase", true);
			// Example: at dist 1.5 the dash ends here and dash becomes true; on the next call the
			// else branch clears dash again.
			if (dist < 2)
			{
				controller.dashing = false;
				controller.dash = true;
				controller.mystery = false;

			}
		}
		else
		{
			controller.agent.speed = 0;
			controller.enemyAnimator.animaZombie.SetBool("Attack", false);
			controller.dash = false;
			controller.mystery = false;


			Vector3 newPos = new Vector3(controller.chaseTarget.position.x,
			controller.transform.position.y,
			controller.chaseTarget.position.z);

			// The rotation uses the full 3D offset to the target, so a height difference tilts the
			// enemy as well as turning it.
			Quaternion targetRotation = Quaternion.LookRotation(controller.chaseTarget.transform.position - controller.transform.position);

			// Slerp by followspeed * deltaTime covers a fraction of the remaining angle on each
			// call; for example, followspeed 5 at 60 frames per second covers about 8% per frame.
			controller.transform.rotation = Quaternion.Slerp(controller.transform.rotation, targetRotation, followspeed * Time.deltaTime);


			if (controller.CheckifCountDownElapsed(controller.enemyStats.attackRate))
			{
				// Copying the coordinates fixes the dash destination, so later movement of the
				// target does not change it.
				controller.misteryTarget = new Vector3(controller.chaseTarget.transform.position.x, controller.chaseTarget.transform.position.y, controller.chaseTarget.transform.position.z);
				controller.dashing = true;

			}
		}

	}
}
