/*
 * Each LateUpdate, finds the object named Main Camera and turns this transform to share the
 * camera's orientation.
 */
using UnityEngine;

public class LookToCamera : MonoBehaviour
{
    Camera my_camera;

    private void LateUpdate()
    {
        my_camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        transform.LookAt(transform.position + my_camera.transform.rotation * Vector3.forward, my_camera.transform.rotation * Vector3.up);
    }
}
