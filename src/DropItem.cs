/*
 * Spawns a coin on a random roll when ChanceDrop is called.
 */
using System;
using UnityEngine;

public class DropItem : MonoBehaviour
{
	
	[Header("Chance 0.0 / 1.0")]
	public float chanceCoinDrop;
	public float chanceItensDrop;
	public float randomDrop;
	private int randomItem;

	[Header("Drop Items ")]
	public bool itemDrop;
	public int coinValue;
	public Transform coinSpawn;
	public GameObject coin;
	public GameObject[] itensDrop;
	
	public void ChanceDrop()
	{
		// For example, with chanceCoinDrop at 0.25 a coin drops about a quarter of the time.
		randomDrop = UnityEngine.Random.Range(0.0f, 1.0f);
		if (randomDrop < chanceCoinDrop)
		{
			// Offline the coin is a local copy; online only the master client creates it as a
			// networked scene object by prefab name, so one coin appears for all players.
			if (PhotonNetwork.offlineMode)
			{
				Instantiate(coin, coinSpawn.transform.position, Quaternion.identity);
			}
			else if(PhotonNetwork.isMasterClient)  
			{
				PhotonNetwork.InstantiateSceneObject(coin.name, coinSpawn.transform.position, Quaternion.identity, 0, null);
			}
			

		}
	}
	
}
