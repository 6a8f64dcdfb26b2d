/*
 * StartVomiting activates the particle object and then plays its particle system.
 */
using UnityEngine;

public class VomitingAction : MonoBehaviour
{
	public GameObject particule;
	public ParticleSystem system;

	public VomitingAction() { }

	public void StartVomiting()
	{
		particule.SetActive(true);
		system.Play();
	}
}
