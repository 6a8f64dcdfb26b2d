using UnityEngine;

public class GunReload : MonoBehaviour
{

    Camera my_camera;

    // Use this for initialization
    void Start()
    {
        my_camera = GameObject.Find("Main Camera").GetComponent<Camera>();

    }

    // Update is called once per frame
    void Update()
    {

        // Keeps this object facing the same way as the main camera every frame.
        transform.LookAt(transform.position + my_camera.transform.rotation * Vector3.forward,
                                            my_camera.transform.rotation * Vector3.up);

    }
}
