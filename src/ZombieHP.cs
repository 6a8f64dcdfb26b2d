/*
 * Turns a health bar by the main camera's rotation each frame and scales its width to the zombie's
 * current hit points over its initial hit points, both read from zombieManager.
 */
using UnityEngine;

public class ZombieHP : MonoBehaviour
{
    public ZombieManager zombieManager;
    Camera my_camera;

    public GameObject _liveBar;
    public float _liveBarSize;
    public float _divisor;

    void Start()
    {
        my_camera = GameObject.Find("Main Camera").GetComponent<Camera>();
    }
    private void OnEnable()
    {
        _divisor = zombieManager.hpZombieInicial;
    }

    void Update()
    {
        transform.LookAt(transform.position + my_camera.transform.rotation * Vector3.back,
                                            my_camera.transform.rotation * Vector3.down);

    }
    public void HealthBar()
    {
        // With hpZombie 5 of an initial 20, the bar's x scale becomes 0.25 while the other axes
        // stay at 1.
        _liveBarSize = zombieManager.hpZombie / _divisor;
        _liveBar.transform.localScale = new Vector3(_liveBarSize, 1f, 1f);
        _liveBarSize = Mathf.Clamp(_liveBarSize, 0, 1);
    }
}
