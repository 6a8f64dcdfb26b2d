/*
 * Blinks the mesh between colorSkin and originalSkin without end, with each pass starting a fresh
 * coroutine and shortening both waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlinkTexture : MonoBehaviour
{
	public MeshRenderer mesh;
	public Material originalSkin;
	public Material colorSkin;
	public float damageCooldown;

	private void Start()
	{
		StartCoroutine(IEChange());	
	}

	IEnumerator IEChange()
	{
		mesh.material = colorSkin;

		yield return new WaitForSeconds(damageCooldown);

		mesh.material = originalSkin;

		// Shrinks by 0.05 per cycle only while above 0.1, e.g. 0.3 becomes 0.25, then 0.2; once it
		// is 0.1 or less it no longer changes.
		if (damageCooldown > 0.1f)
		{
			damageCooldown -= 0.05f;
		}

		yield return new WaitForSeconds(damageCooldown);
		StartCoroutine(IEChange());
	}
}
