/*
 * In offline mode only, a Player-tagged collider entering the trigger plays the optional sound,
 * starts the closing animation and destroys this object, so it fires once.
 */
using System;
using Ez.Pooly;
using UnityEngine;

public class CloseGate : MonoBehaviour
{
	public Animator anima;
	public AudioClip soundOpenGate;

	private void OnTriggerEnter(Collider collision)
	{

		if (collision.tag == "Player" && PhotonNetwork.offlineMode)
		{
			if (soundOpenGate != null)
			{
				AudioManager.PlaySFX(soundOpenGate);
			}
			anima.Play("anim_PortaoFechando");
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
