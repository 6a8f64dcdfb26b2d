/*
 * Each static Show call goes through Open, which flags a popup open and activates it, then hands
 * back the singleton so the call can fill that popup's own fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's popups behind one set of static calls: loading panel, warning, question, level-up
/// and the currency feedback. An open popup or loading panel sets isPopupOpen until it closes.
/// </summary>
public class Modals : Singleton<Modals>
{
    public Popup loadingPopup;
    public Text loadingText;
    public PopupWarning warningPopup;
    public PopupQuestion questionPopup;
    public PopupLevelUp levelUpPopup;
    public ResourcesFeedback resourcesFeedback;

    public Action onLoadEnded;
    public bool isPopupOpen;

    void Awake()
    {
        // Closing the loading panel is the default end-of-load action; the field is public, so it
        // can be reassigned.
        onLoadEnded = HideLoading;
    }

    void HideLoading()
    {
        loadingPopup.ClosePopup();
    }

    /// <summary>
    /// Returns the singleton rather than the popup, so each caller chains on to the field it needs.
    /// </summary>
    static Modals Open(Popup popup)
    {
        Instance.isPopupOpen = true;
        popup.gameObject.SetActive(true);
        return Instance;
    }

    public static void ShowLoading(string text)
    {
        // The text is an I2 term, translated before it is shown.
        Open(Instance.loadingPopup).loadingText.text = I2.Loc.ScriptLocalization.Get(text);
    }

    public static void ShowWarningPopup(string text, Action onClose)
    {
        Open(Instance.warningPopup).warningPopup.ShowPopup(text, onClose);
    }

    public static void ShowQuestionPopup(Action onYes, Action onNo, string body, string yesText, string noText)
    {
        Open(Instance.questionPopup).questionPopup.ShowPopup(onYes, onNo, body, yesText, noText);
    }

    public static void ShowLevelUp(LevelRewardData data)
    {
        Open(Instance.levelUpPopup).levelUpPopup.Show(data);
    }

    /// <summary>
    /// Unlike the popups, this skips Open, so it leaves isPopupOpen unchanged.
    /// </summary>
    public static void ShowResourcesFeedback(Vector3 position, CurrencyType currencyType)
    {
        Instance.resourcesFeedback.ShowFeedback(position, currencyType);
    }
}
