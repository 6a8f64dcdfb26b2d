/*
 * Keeps a Button component disabled for timeToEnable seconds after Start, then re-enables it
 * through Invoke, which runs on scaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnableButtonInTime : MonoBehaviour
{
    public float timeToEnable;
    public Button button;

    private void Start()
    {
        if(button == null)
        {
            button = GetComponent<Button>();
        }

        button.enabled = false;
        Invoke("EnableButton", timeToEnable);
    }

    void EnableButton()
    {
        button.enabled = true;
    }
}
