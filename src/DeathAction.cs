/*
 * Finishes an enemy's death once deathTime has elapsed. It picks a death effect by configuration,
 * undoes any hold on the player, and removes the enemy through the pool when offline or through
 * Photon when networked. Fat-worm enemies spawn three worms aimed at the enemy's target plus an
 * explosion. The explode variant spawns a barrel explosion. All others spawn a colored burst
 * matched to zombieName.
 */
using UnityEngine;
using Ez.Pooly;

public class DeathAction : EnemyAction
{
	public bool onFatWorm;
	public bool onFatExplode;
	public AudioClip audioDeath;
	private Transform worm;
	private GameObject objOn;

	public DeathAction() { }

	public override void Act(StateControlEnemy controller)
	{
		Death(controller);
	}

	private void Death(StateControlEnemy controller)
	{
		if (controller.CheckifCountDownElapsed(controller.enemyStats.deathTime))
		{
			// death is cleared below, so the effects and the removal do not repeat if Act runs
			// again before the object is gone.
			if (controller.death)
			{
				// Online, the fat-worm case sends a server-buffered RPC to all targets instead of
				// calling DeathFat locally.
				if (onFatWorm && !PhotonNetwork.offlineMode)
				{
					controller.photonView.RPC("RPCDeathFat", PhotonTargets.AllBufferedViaServer, new object[0]);
				}
				else
				if (onFatWorm && PhotonNetwork.offlineMode)
				{
					DeathFat(controller);
				}
				else
				if (onFatExplode)
				{
					DeathFatExplode(controller);
				}
				else
				{
					BloodExplosion(controller);
				}

				// A holding enemy gives back the 0.1 of zombieHolding that HoldDecision took and
				// detaches from the player.
				if (controller.holding) { DeathHallf(controller); }

				controller.death = false;
				// Offline, the enemy returns to the Pooly pool; online, its network view is
				// destroyed through Photon.
				if (PhotonNetwork.offlineMode)
				{
					Pooly.Despawn(controller.transform);
				}
				else
				{
					PhotonNetwork.Destroy(controller.photonView);
				}
			}
		}
	}

	private void DeathFat(StateControlEnemy controller)
	{
		// Each of the three worm spawns gets the enemy's target as its playerPosition.
		worm = Pooly.Spawn("Worm", controller.transform.position, Quaternion.identity);
		worm.GetComponent<WormControl>().playerPosition = controller.enemyTarget;
		worm = Pooly.Spawn("Worm", controller.transform.position, Quaternion.identity);
		worm.GetComponent<WormControl>().playerPosition = controller.enemyTarget;
		worm = Pooly.Spawn("Worm", controller.transform.position, Quaternion.identity);
		worm.GetComponent<WormControl>().playerPosition = controller.enemyTarget;
		Pooly.Spawn("ExplosionZombieFat", controller.smokeDeathPivot.position, Quaternion.identity);
	}

	[PunRPC]
	private void RPCDeathFat()
	{

	}


	private void DeathFatExplode(StateControlEnemy controller)
	{
		Pooly.Spawn("ExplosionBarrel", controller.transform.position, Quaternion.identity);
	}

	private void BloodExplosion(StateControlEnemy controller)
	{
		// Only these four names produce a burst; any other zombieName gets no burst but still
		// plays audioDeath if it is set.
		if (controller.zombieName == "ZombieSlow"){Pooly.Spawn("ExplosionZombiePurple", controller.smokeDeathPivot.position, Quaternion.identity);}
		if (controller.zombieName == "Zombie") {Pooly.Spawn("ExplosionZombieBlue", controller.smokeDeathPivot.position, Quaternion.identity); }
		if (controller.zombieName == "ZombieFast") { Pooly.Spawn("ExplosionZombieRed", controller.smokeDeathPivot.position, Quaternion.identity); }
		if (controller.zombieName == "BodyBuilder") { Pooly.Spawn("ExplosionZombiePink", controller.smokeDeathPivot.position, Quaternion.identity); }
		if (audioDeath != null) { AudioManager.PlaySFXSource(controller.enemySound.aSource, audioDeath, 1f);}
	}

	private void DeathHallf(StateControlEnemy controller)
	{
		// Adding back the 0.1 that HoldDecision subtracted keeps the player's zombieHolding
		// balanced; chaseTarget must still be set at this point.
		controller.chaseTarget.transform.GetComponent<CharModel>().zombieHolding += 0.1f;
		controller.transform.parent = null;
	}
}
