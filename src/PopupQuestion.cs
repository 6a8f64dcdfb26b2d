/*
 * Two-button question popup: ShowPopup sets the texts and the callbacks, and Confirm or Decline
 * runs the matching callback and then closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupQuestion : Popup
{
    [SerializeField]
    private Text bodyText = null;

    [SerializeField]
    private Text posBtnText = null;
    [SerializeField]
    private Text negBtnText = null;

    [SerializeField]
    private Button posBtn = null;
    [SerializeField]
    private Button negBtn = null;

    private void OnEnable()
    {
        Invoke("ResetState", 0.1f);
    }

    public void ShowPopup(Action posCallback, Action negCallback, string bodyText, string posBtnText, string negBtnText)
    {
        transform.localScale = Vector3.one;

        this.bodyText.text = bodyText;
        this.posBtnText.text = posBtnText;
        this.negBtnText.text = negBtnText;

        // A null callback is replaced with ClosePopup, so both callbacks are set after ShowPopup
        // and Escape in the base class runs the negative one.
        if (posCallback != null)
        {
            this.callback1 = posCallback;
        }
        else
        {
            this.callback1 = this.ClosePopup;
        }

        if (negCallback != null)
        {
            this.callback2 = negCallback;
        }
        else
        {
            this.callback2 = this.ClosePopup;
        }
    }

    /// <summary>
    /// The callback runs before Close, while the popup is still active; Close then clears both
    /// callbacks.
    /// </summary>
    public void Confirm()
    {
        if (callback1 != null)
        {
            callback1();
        }
        this.Close();
    }

    public void Decline()
    {
        if (callback2 != null)
        {
            callback2();
        }
        this.Close();
    }

    public void Close()
    {
        ClosePopup();
    }

    private void ResetState()
    {
    }
}
