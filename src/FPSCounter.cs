/*
 * A MonoBehaviour with one private float, deltaTime, initialized to zero.
 */
using UnityEngine;


public class FPSCounter : MonoBehaviour
{
	private float deltaTime = 0.0f;

}
