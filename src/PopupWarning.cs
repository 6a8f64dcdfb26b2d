/*
 * Single-button warning whose body text is a localization key, with an optional action that runs
 * when the popup is closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupWarning : Popup
{
    [SerializeField]
    private Text bodyText = null;

    /// <summary>
    /// Kept apart from the base callbacks, so closing with Escape does not run it.
    /// </summary>
    private Action onConfirm;

    public void ShowPopup(string bodyText, Action posCallback = null)
    {
        this.onConfirm = posCallback;
        this.bodyText.text = I2.Loc.ScriptLocalization.Get(bodyText);
        Debug.Log(bodyText);
    }

    public void Close()
    {
        if (this.onConfirm != null)
            this.onConfirm();

        ClosePopup();
    }
}
