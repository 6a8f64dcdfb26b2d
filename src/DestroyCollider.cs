/*
 * When a Player-tagged collider enters, stops emission on every listed particle system, plays the
 * optional clip and destroys this object after delayTime seconds.
 */
using Ez.Pooly;
using UnityEngine;

public class DestroyCollider : MonoBehaviour
{
	public ParticleSystem[] particle;
	public AudioClip audioArrow;

	public float delayTime;

	private void OnTriggerEnter(Collider collision)
	{

		if (collision.tag == "Player")
		{
			if (particle != null)
			{
				for (int i = 0; i < particle.Length; i++)
				{
				
					var emission = particle[i].emission;
					emission.enabled = false;
				
				}
			}

			if (audioArrow != null)
			{
				AudioManager.PlaySFX(audioArrow);
			}

			Destroy(gameObject, delayTime);
		}
	}
}
