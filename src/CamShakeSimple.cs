/*
 * Shakes the attached camera by jittering position and rotation around a pose captured by DoShake,
 * with the jitter shrinking every frame until it reaches zero, after which the euler angles are
 * set to camPosition.
 */
using System;
using UnityEngine;

public class CamShakeSimple : MonoBehaviour
{
	public bool startShaking;
	private bool shaking;
	public float shakeIntensity;
	public Vector3 camPosition;

	private float shakeDecay;
	private float shakePower;


	private	Vector3 OriginalPos;
	private	Quaternion OriginalRot;
	private	GameObject CM;

	void Start()
	{
		shaking = false;
		CM = this.gameObject;
	}

	void Update()
	{
		
		// While startShaking stays true, DoShake runs every frame, recapturing the pose and
		// resetting the power, so the shake never decays.
		if (startShaking)
		{
			
			DoShake();
			
		}

		if (shakePower > 0)
		{
			transform.position = OriginalPos + UnityEngine.Random.insideUnitSphere * shakePower;
			transform.rotation = new Quaternion(
				OriginalRot.x + UnityEngine.Random.Range(-shakePower, shakePower) * .1f,
				OriginalRot.y + UnityEngine.Random.Range(-shakePower, shakePower) * .1f,
				OriginalRot.z + UnityEngine.Random.Range(-shakePower, shakePower) * .1f,
				OriginalRot.w + UnityEngine.Random.Range(-shakePower, shakePower) * .1f);

			shakePower -= shakeDecay;
		}
		else if (shaking )
		{
			shaking = false;
			CM.transform.eulerAngles = camPosition;
		}
	}

	public void DoShake()
	{
		
		OriginalPos = transform.position;
		OriginalRot = transform.rotation;

		shakePower = shakeIntensity;
		// A fixed per-frame decay: an intensity of 0.5 lasts 100 frames.
		shakeDecay = 0.005f;
		shaking = true;
	}
}
