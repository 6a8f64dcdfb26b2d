/*
 * Destroys its object after time seconds of scaled game time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyOnTime : MonoBehaviour
{
    
	public float time;

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(time);
		Destroy(gameObject);
	}
}
