/*
 * Detects a player by hearing. It checks a sphere of lookEarRange around the eye on the Player
 * layer. A Player-tagged collider becomes the chase and enemy target, its position is copied into
 * misteryTarget, and mystery is set. A stealthy player is still recorded but gives false;
 * otherwise the agent is unstopped and the decision fires.
 */
using UnityEngine;

public class ListenDecisionEnemy : DecisionEnemy
{
	private Collider[] playerDetect;
	private LayerMask mask;
	public Color rayColorListen;

	public ListenDecisionEnemy() { }

	public override bool Decide(StateControlEnemy controller)
	{
		return Listen(controller);
	}

	private bool Listen(StateControlEnemy controller)
	{
        // Shifting 1 by the layer index builds a mask that covers only the Player layer.
        mask = 1 << LayerMask.NameToLayer("Player");
        playerDetect = Physics.OverlapSphere(controller.eye.position, controller.enemyStats.lookEarRange, mask);

		float bestSqrDist = Mathf.Infinity;
		Vector3 currentPos = controller.transform.position;

		// Every Player match returns, so the first tagged collider in overlap order decides the
		// result, not necessarily the nearest one.
		foreach (Collider player in playerDetect)
		{
			Vector3 directionToTarget = player.transform.position - currentPos;
			float sqrMagnitude = directionToTarget.sqrMagnitude;
			if (sqrMagnitude < bestSqrDist)
			{
				if (player.CompareTag("Player"))
				{

					controller.chaseTarget = player.transform;
					controller.enemyTarget = player.transform;
					controller.mystery = true;
					controller.misteryTarget = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z);
					bestSqrDist = sqrMagnitude;
					controller.charControler = controller.chaseTarget.GetComponent<CharControler>();
                    // The target fields are set before the stealth check, so a stealthy player
                    // still becomes chaseTarget even though no transition happens.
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
		}
		return false;
	}

	/// <summary>
	/// SetUpAnimation sets Investigate on and the other listed bools off.
	/// </summary>
	void SetUpAnimation(StateControlEnemy controller)
	{
		
		controller.enemyAnimator.animaZombie.SetBool("Listen", false);
		controller.enemyAnimator.animaZombie.SetBool("Investigate", true);
		controller.enemyAnimator.animaZombie.SetBool("Patrol", false);
		controller.enemyAnimator.animaZombie.SetBool("Idle", false);
		controller.enemyAnimator.animaZombie.SetBool("NotFound", false);
	}
}
