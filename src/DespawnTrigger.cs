/*
 * After delayStart real-time seconds, unaffected by time scale, notifies onKillZombies subscribers
 * on the scene's HudManager and destroys itself; Awake expects a HudManager in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DespawnTrigger : MonoBehaviour
{
	
	private HudManager hudManager;
	public float delayStart;

	private void Awake()
	{
		hudManager = FindObjectOfType<HudManager>();

	}

	private void Start()
	{
		StartCoroutine(IEDespawn());
	}
	
	private IEnumerator IEDespawn()
	{
	    yield return new WaitForSecondsRealtime(delayStart);
		
	    if(hudManager.onKillZombies != null)
	    	hudManager.onKillZombies();
		Destroy(gameObject);
	}
}
