/*
 * Switches emission on for every listed particle system each time the object is enabled, and off
 * when Disable is called; both paths play audioArrow when one is assigned.
 */
using UnityEngine;

public class DisableParticles : MonoBehaviour
{
	public ParticleSystem[] particle;
	public AudioClip audioArrow;
	private void OnEnable()
	{
		Enable();
	}

	public void Disable()
	{
		if (particle != null)
		{
			for (int i = 0; i < particle.Length; i++)
			{
				var emission = particle[i].emission;
				emission.enabled = false;
			}

		}

		if(audioArrow != null)
		{
			AudioManager.PlaySFX(audioArrow);
		}
	}
	
	void Enable()
	{
		if (particle != null)
		{
			for (int i = 0; i < particle.Length; i++)
			{
				var emission = particle[i].emission;
				emission.enabled = true;
			}

		}

		if (audioArrow != null)
		{
			AudioManager.PlaySFX(audioArrow);
		}

	}
}
