/*
 * Detects a player by sight within lookRange of the enemy on the configured mask. The first
 * Player-tagged collider becomes the chase and enemy target, and misteryTarget and dist are
 * updated. A stealthy player is recorded but gives false; otherwise the agent resumes and the
 * decision fires.
 */
using UnityEngine;

public class LookDecisionEnemy : DecisionEnemy
{
	private Collider[] playerDetect;
	public LayerMask mask;
	public float FoV;
	public LookDecisionEnemy() { }

	public override bool Decide(StateControlEnemy controller)
	{
		return Look(controller);
	}

	private bool Look(StateControlEnemy controller)
	{
		// The test is a distance sphere with no line-of-sight check, so walls do not block
		// detection here.
		playerDetect = Physics.OverlapSphere(controller.transform.position, controller.enemyStats.lookRange, mask);
		foreach (Collider player in playerDetect)
		{
			if (player.CompareTag("Player"))
			{
				controller.chaseTarget = player.transform;
				controller.enemyTarget = player.transform;
				controller.misteryTarget = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z);
				controller.charControler = controller.chaseTarget.GetComponent<CharControler>();
				controller.dist = Vector3.Distance(controller.chaseTarget.position, controller.transform.position);
				if (controller.charControler.charModel.IsStealth)
				{
					return false;
				}
				if (controller.agent.enabled == true)
				{
					controller.agent.isStopped = false;
				}
				return true;
			}
		}
		
		return false;
	}
}
