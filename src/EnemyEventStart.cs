/*
 * Turns a crack object on, and turns it off again half a second after DisableCrack is called,
 * using a coroutine.
 */
using Ez.Pooly;
using System.Collections;
using UnityEngine;

public class EnemyEventStart : MonoBehaviour
{
	public GameObject crack;

	public void EnabledCrack()
	{
		crack.SetActive(true);
	}

	public void DisableCrack()
	{
		StartCoroutine(IEDisableCrack());
	}

	IEnumerator IEDisableCrack()
	{
		yield return new WaitForSeconds(.5f);
		crack.SetActive(false);
	}
}
