/*
 * Spawns networked enemies from the master client in one of two modes. PROGRESSIVE subscribes to
 * the match clock and, when a group's timeFactor matches the reported time, starts an endless wave
 * loop for that group; REPEATED waits for match start and keeps the enemies of group 0 topped up.
 * Other clients only poll each second, so spawning continues if the master role moves here.
 * Offline the component disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using Photon;
using UnityEngine;

public class EnemySpawner : PunBehaviour {

	PhotonView photonView;

	public SpawnerType type;
	public SpawnMode[] creature;

	/// <summary>
	/// Read only by CycleSpawnTimer, the REPEATED path.
	/// </summary>
	[Header("Apenas para Repeated")]
	public int countZombiesToSpawn;
	public int countToStartRespawn;

	List<GameObject>spawnedZombies;

	public float gizmoRadius = 1.5f;

	void Start()
	{

		if (PhotonNetwork.offlineMode)
		{
			enabled = false;
			return;
		}

		photonView = gameObject.GetPhotonView();

		if (type == SpawnerType.PROGRESSIVE)
		{
			MatchFSM.onGameTimeCount += CheckSpawnTime;
		}

		if (type == SpawnerType.REPEATED)
		{
			MatchFSM.OnMatchStarted += StartCycle;
		}
		
	}

	void StartCycle()
	{
		StartCoroutine(CycleSpawnTimer());
	}

	private void OnDestroy()
	{
		// Removes both handlers, whichever mode subscribed.
		MatchFSM.onGameTimeCount -= CheckSpawnTime;
		MatchFSM.OnMatchStarted -= StartCycle;

	}



	IEnumerator StartSpawnCycle(int group)
	{
		spawnedZombies = new List<GameObject>();
		while (true)
		{
			if (PhotonNetwork.isMasterClient)
			{
				// Reset every round, so non-random groups restart from their first enemy each
				// wave; each entry's ToString() is the resource name.
				int lastCreatureIndex = 0;

				for (int i = 0; i < creature[group].amount; i++)
				{
					if (creature[group].isRandom)
					{
						PhotonNetwork.InstantiateSceneObject(creature[group].enemies[UnityEngine.Random.Range(0, creature[group].enemies.Length)].ToString(), transform.position, Quaternion.identity, 0, null);
					}
					else
					{
						PhotonNetwork.InstantiateSceneObject(creature[group].enemies[lastCreatureIndex].ToString(), transform.position, Quaternion.identity, 0, null);

						if (lastCreatureIndex + 1 < creature[group].enemies.Length)
						{
							lastCreatureIndex++;
						}
						else
						{
							lastCreatureIndex = 0;
						}
					}

					yield return new WaitForSeconds(creature[group].delayToNextSpawn);
				}
			}


			else
			{

				yield return new WaitForSecondsRealtime(1);

			}
		}
	}

	void CheckSpawnTime(int time)
	{
		for (int i = 0; i < creature.Length; i++)
		{
			if (creature[i].timeFactor == time)
			{
				StartCoroutine(StartSpawnCycle(i));

			}
				
		}
	}

	IEnumerator CycleSpawnTimer()
	{
		spawnedZombies = new List<GameObject>();

		// Only group 0 is used here; its delay is raised to at least 0.2 seconds.
		if (creature[0].delayToNextSpawn < 0.2f)
		{
			creature[0].delayToNextSpawn = 0.2f;
		}

		while (true)
		{
			if (PhotonNetwork.isMasterClient)
			{
				int lastCreatureIndex = 0;
				GameObject go = null;
				// Refill starts once the tracked count falls to countToStartRespawn and tops up to
				// countZombiesToSpawn: with 5 and 2, spawning resumes at two alive and stops at
				// five.
				if (spawnedZombies.Count <= countToStartRespawn)
				{
					for (int i = 0; i <= countZombiesToSpawn; i++)
					{
						if (spawnedZombies.Count < countZombiesToSpawn)
						{
							if (creature[0].isRandom)
							{
								go = PhotonNetwork.InstantiateSceneObject(creature[0].enemies[UnityEngine.Random.Range(0, creature[0].enemies.Length)].ToString(), transform.position, Quaternion.identity, 0, null);
							}
							else
							{
								go = PhotonNetwork.InstantiateSceneObject(creature[0].enemies[lastCreatureIndex].ToString(), transform.position, Quaternion.identity, 0, null);

								if (lastCreatureIndex + 1 < creature[0].enemies.Length)
								{
									lastCreatureIndex++;
								}
								else
								{
									lastCreatureIndex = 0;
								}
							}
							
							spawnedZombies.Add(go);
							yield return new WaitForSeconds(creature[0].delayToNextSpawn);
						}
					}
				}
				
				// Destroyed enemies compare equal to null in Unity; walking backwards keeps
				// removals from skipping entries.
				for (int i = spawnedZombies.Count - 1; i >= 0; i--)
				{
					if (spawnedZombies[i] == null)
					{
						spawnedZombies.Remove(spawnedZombies[i]);
					}
				}
				yield return new WaitForSeconds(1);
			}


			else
			{

				yield return new WaitForSeconds(1);

			}
		}
	}







}
