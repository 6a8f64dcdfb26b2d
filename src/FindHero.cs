/*
 * Scans a sphere of lookEyeRange around the enemy for colliders on the mask. The nearest
 * Player-tagged one becomes the chase target and enemyTarget, its position is copied into
 * misteryTarget, and its distance is stored. If nothing is found, the previous target stays in
 * place.
 */
using UnityEngine;

public class FindHero : EnemyAction
{
	private Collider[] playerDetect;
	public LayerMask mask;

	public FindHero() { }

	public override void Act(StateControlEnemy controller)
	{
		SearchHero(controller);
	}

	private void SearchHero(StateControlEnemy controller)
	{
		playerDetect = Physics.OverlapSphere(controller.transform.position, controller.enemyStats.lookEyeRange, mask);

		float bestSqrDist = Mathf.Infinity;
		Vector3 currentPos = controller.transform.position;

		foreach (Collider player in playerDetect)
		{
			Vector3 directionToTarget = player.transform.position - currentPos;
			float sqrMagnitude = directionToTarget.sqrMagnitude;
			// Comparing squared lengths avoids square roots. bestSqrDist shrinks only for
			// Player-tagged colliders, so untagged ones never block a closer player.
			if (sqrMagnitude < bestSqrDist)
			{
				if (player.CompareTag("Player"))
				{
					controller.chaseTarget = player.transform;
					controller.charControler = controller.chaseTarget.GetComponent<CharControler>();
					controller.enemyTarget = player.transform;
					controller.misteryTarget = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z);
					controller.dist = Vector3.Distance(controller.chaseTarget.position, controller.transform.position);
					bestSqrDist = sqrMagnitude;
				}
			}
		}
	}
}
