/*
 * Base for modal popups: it holds two callbacks, treats Escape as the second choice, and closes by
 * clearing the callbacks and the modal-open flag before deactivating itself.
 */
using System;
using UnityEngine;

public class Popup : MonoBehaviour
{
    protected Action callback1;
    protected Action callback2;

    void Start()
    {
    }

    public virtual void Update()
    {
        // If a second callback is set, Escape runs it as if the second button were pressed;
        // otherwise Escape only closes the popup.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (callback2 != null)
            {
                ConfirmCallback2();
            }
            else
            {
                ClosePopup();
            }
        }
    }

    protected void ConfirmCallback1()
    {
        // The callback is copied first because ClosePopup nulls the fields, and it runs after the
        // popup has closed.
        Action callback = callback1;
        ClosePopup();
        callback();
    }

    protected void ConfirmCallback2()
    {
        Action callback = callback2;
        ClosePopup();
        callback();
    }

    public virtual void ClosePopup()
    {
        this.callback1 = null;
        this.callback2 = null;
        Singleton<Modals>.Instance.isPopupOpen = false;
        this.gameObject.SetActive(false);
    }

    protected void Deactivate()
    {

    }
}
