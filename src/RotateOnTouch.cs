/*
 * Spins the object around its vertical axis with mouse or touch drags. A press starts the spin at
 * full speed. Horizontal drag frames rotate the object by the change in Mouse X times that speed.
 * Frames without a drag keep it turning in the last direction while the speed decays. Releasing
 * the button stops it.
 */
using UnityEngine;

public class RotateOnTouch : MonoBehaviour
{

    public float f_lastX;
    public float f_steps;
    public float speed;
    private float m_speed;
    public float f_difX = 0.5f;
    public int i_direction = 1;
    public float screenHeightFactorLimit = 2f;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (m_speed > 0)
        {
            // Speed falls by 0.1 per second; for example, 1.0 becomes 0.9 after one second. It is
            // then clamped at zero.
            m_speed = m_speed - (0.1f * Time.deltaTime);
        }
        if (m_speed < 0)
        {
            m_speed = 0;
        }

        // Decay runs before this check, so the spin still slows while the pointer is low. With the
        // default factor of 2, the lower half of the screen is ignored.
        if (Input.mousePosition.y < (Screen.height / screenHeightFactorLimit))
            return; // Avoid rotation in the bottom portion of the screen.

        
        if (Input.GetMouseButtonDown(0))
        {
            f_difX = 0;
            m_speed = speed;
        }
        else if (Input.GetMouseButton(0) && Input.GetAxis("Mouse Y") > -0.1f)
        {
            f_difX = Mathf.Abs(f_lastX - Input.GetAxis("Mouse X"));
            if (f_lastX < Input.GetAxis("Mouse X"))
            {
                i_direction = -1;
                transform.Rotate(Vector3.up, (-f_difX) * m_speed);
            }

            if (f_lastX > Input.GetAxis("Mouse X"))
            {
                i_direction = 1;
                transform.Rotate(Vector3.up, (f_difX) * m_speed);
            }
            // Stores the negated axis value, which the next frame's comparisons use as its
            // reference.
            f_lastX = (-Input.GetAxis("Mouse X"));
        }
        else
        {
            // Nudges f_difX by 0.05 per frame around 0.5 while coasting, so the idle turn rate
            // settles near half a unit times m_speed.
            if (f_difX > 0.5f)
            {
                f_difX -= 0.05f;
            }
            if (f_difX < 0.5f)
            {
                f_difX += 0.05f;
            }
            transform.Rotate(Vector3.up, (f_difX * i_direction) * m_speed);
        }
        if (Input.GetMouseButtonUp(0))
        {
            m_speed = 0;
        }
    }
}
