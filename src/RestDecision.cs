/*
 * Keeps the enemy at zero speed for restTime on the second timer, then restores currentSpeed and
 * signals the transition. During the rest, a player within lookEyeRange of the eye arms an area
 * attack, which fires after a countdown of 4 on the state timer.
 */
using UnityEngine;
using Ez.Pooly;

public class RestDecision : DecisionEnemy
{
	public float restTime;
	public float delayAttack;

	private Collider[] playerDetect;
	private LayerMask mask;

	public RestDecision() { }

	public override bool Decide(StateControlEnemy controller)
	{
		return Rest(controller);
	}

	private bool Rest(StateControlEnemy controller)
	{
		mask = 1 << LayerMask.NameToLayer("Player");

		playerDetect = Physics.OverlapSphere(controller.eye.position, controller.enemyStats.lookEyeRange, mask);

		foreach (Collider player in playerDetect)
		{
			if (player.tag == "Player")
			{
				// areaAttack stays armed across calls until the area attack fires, even if the
				// player leaves in the meantime.
				controller.areaAttack = true;
			}
		}

		if (controller.CheckifCountDownElapsed(4) && controller.areaAttack)
		{
			controller.enemyAnimator.StartCoroutine(controller.enemyAnimator.IEAreaAttackAnimation());
			controller.enemySound.AttackSound();
			controller.stateTimeElapsed = 0.0f;
			controller.areaAttack = false;
			// Returning here skips the speed handling below on the call that fires the area
			// attack.
			return false;
		}

		if (controller.CheckifCountDownElapsed2(restTime))
		{
			controller.agent.speed = controller.currentSpeed;
			return true;

		}
		else
		{
			controller.agent.speed = 0f;
			return false;
		}

	}
}
