/*
 * Runs in edit mode as well as play mode. After animation each frame, it points the chest
 * transform at the target and then applies a fixed Euler offset on top.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AimIK : MonoBehaviour {

	public Transform target;
	public Vector3 offSet;
	private Animator animAim;

    public Transform chest;

    // Use this for initialization
    void Start () {
		animAim = GetComponent<Animator>();
	}

	void LateUpdate () {
        if (chest != null )
        {
            chest.LookAt(target.position);

            chest.rotation = chest.rotation * Quaternion.Euler(offSet);
        }
    }

}
