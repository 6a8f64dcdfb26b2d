/*
 * Scales a bar to the current hp fraction and turns it toward the camera. Start looks up the
 * object named "Main Camera", which HPLookToCamera needs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HealthBar : MonoBehaviour
{

    public GameObject liveBarObj;
    public GameObject liveBar;
    public float showHPBarTime;
    Camera my_camera;
    // Start is called before the first frame update
    void Start()
    {
        my_camera = GameObject.Find("Main Camera").GetComponent<Camera>();
    }


    IEnumerator CallHealthBar()
    {
        while (true)
        {
            yield return new WaitForSeconds(showHPBarTime);
        }
    }

    public void HealthBarcontrol(int hp, int startHp)
    {
        // For example, hp 30 with startHp 120 gives 0.25. The clamp keeps the bar between empty
        // and full when hp is negative or above startHp.
        float lifeScale = (float)hp / startHp;
        lifeScale = Mathf.Clamp(lifeScale, 0, 1);
        liveBar.transform.localScale = new Vector3(lifeScale, 1, 1);
    }

    public void HPLookToCamera()
    {
        // The bar's forward is set opposite the camera's forward, with the camera's down direction
        // as the up hint.
        liveBarObj.transform.LookAt(liveBarObj.transform.position + my_camera.transform.rotation * Vector3.back,
        my_camera.transform.rotation * Vector3.down);
    }
}
