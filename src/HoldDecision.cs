/*
 * When the chase target comes within lookEyeRange, the enemy latches onto the player. It is
 * parented to the player, placed at the player's zombieAnchor with a random offset, and its agent
 * is stopped and disabled. The player's zombieHolding drops by 0.1 and holding is set.
 * HoldingDecision and DeathAction reverse these steps.
 */
using UnityEngine;
using Ez.Pooly;

public class HoldDecision : DecisionEnemy
{
	public float dist;

	public HoldDecision() { }

	public override bool Decide(StateControlEnemy controller)
	{
		return Hold(controller);
	}

	private bool Hold(StateControlEnemy controller)
	{
		dist = Vector3.Distance(controller.chaseTarget.position, controller.eye.transform.position);

		if (dist <= controller.enemyStats.lookEyeRange)
		{
			// One random value offsets both x and y, so anchor positions spread along a diagonal
			// by up to half a unit.
			float rand = Random.Range(-0.5f, 0.5f);
			Vector3 holdAnchor = new Vector3((controller.chaseTarget.transform.GetComponent<CharControler>().zombieAnchor.position.x) + rand, (controller.chaseTarget.transform.GetComponent<CharControler>().zombieAnchor.position.y) + rand, controller.chaseTarget.transform.GetComponent<CharControler>().zombieAnchor.position.z);
			controller.transform.parent = controller.chaseTarget.transform;
			controller.agent.speed = 0;
			// The agent is disabled so that navigation does not pull the parented enemy away from
			// the player.
			controller.agent.enabled = false;
			controller.chaseTarget.transform.GetComponent<CharModel>().zombieHolding -= 0.1f;
			controller.transform.position = holdAnchor;
			controller.holding = true;
			return true;
		}
		return false;
	}
}
