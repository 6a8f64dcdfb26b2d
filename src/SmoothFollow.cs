/*
 * Places its object at target's position plus offset after each frame's updates. The target comes
 * from SetTarget or from HudManager's gameStart event through FindPlayer, which is subscribed a
 * moment after Start. Zoom changes the camera's field of view from a two-finger pinch, clamped to
 * 20–60.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    CharModel charModel;
    HudManager hudManager;

    [HideInInspector] public Transform target;
    [HideInInspector] public Camera selectedCamera;
    [HideInInspector] public float MINSCALE = 2;
    [HideInInspector] public float MAXSCALE = 5;
    [HideInInspector] public float minPinchSpeed = 5.0F;
    [HideInInspector] public float varianceInDistances = 5.0F;
    [HideInInspector] public int speed = 4;
    public Vector3 offset;
    float touchDelta = 0.0F;
    float speedTouch0 = 0.0F;
    float speedTouch1 = 0.0F;
    Vector2 prevDist = new Vector2(0, 0);
    Vector2 curDist = new Vector2(0, 0);

    public bool targetLoaded;

    IEnumerator IEStart()
    {
        // HudManager is looked up only after this delay, so any event it raises before then
        // reaches neither handler.
        yield return new WaitForSeconds(0.01f);
        hudManager = FindObjectOfType<HudManager>();
        hudManager.loadStart += Setup;
        hudManager.gameStart += FindPlayer;
    }

    void Start()
    {
        StartCoroutine(IEStart());
        selectedCamera = GetComponent<Camera>();
        selectedCamera.depthTextureMode = DepthTextureMode.None;
    }

    void Setup()
    {
        selectedCamera = GetComponent<Camera>();
        charModel = hudManager.charModel;
    }

    public void FindPlayer()
    {
        if(hudManager.playerTarget != null)
        {
            target = hudManager.playerTarget;
            targetLoaded = true;
        }
    }

    void Update()
    {
    }

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
        targetLoaded = true;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // early out if we don't have a target
        if (targetLoaded && target != null)
        {
            // Running in LateUpdate means the position uses the target's movement from this
            // frame's Update calls.
            transform.position = target.position + offset;
            
        }
    }

    void Zoom()
    {
        // Pinching applies only while charModel is neither running nor shooting, and two touches
        // must be active.
        if (charModel.running == false && charModel.weapon.shooting == false)
        {
            curDist = Input.GetTouch(0).position - Input.GetTouch(1).position;

            // prevDist rebuilds last frame's finger gap by subtracting each touch's deltaPosition,
            // so touchDelta is this frame's change in separation.
            prevDist = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);

            touchDelta = curDist.magnitude - prevDist.magnitude;

            speedTouch0 = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
            speedTouch1 = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;

            // With varianceInDistances 5, a touchDelta of -4 or less (fingers closing) widens the
            // view by speed and anything greater narrows it; both fingers must move faster than
            // minPinchSpeed.
            if (touchDelta + varianceInDistances <= 1 && speedTouch0 > minPinchSpeed && speedTouch1 > minPinchSpeed)
            {
                selectedCamera.fieldOfView = Mathf.Clamp(selectedCamera.fieldOfView + speed, 20, 60);
            }

            if (touchDelta + varianceInDistances > 1 && speedTouch0 > minPinchSpeed && speedTouch1 > minPinchSpeed)
            {
                selectedCamera.fieldOfView = Mathf.Clamp(selectedCamera.fieldOfView - speed, 20, 60);
            }
        }
    }
}
