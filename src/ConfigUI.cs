/*
 * Settings panel for the Play Games sign-in label, graphics quality, background music, sound
 * effects and the nickname panel. Awake reads each setting from PlayerPrefs and applies it at once
 * through the Update methods. The buttons change the in-memory value, save it under the same key
 * and refresh label and state. For both sound settings 1 means muted and 0 means playing.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

public class ConfigUI : MonoBehaviour
{
    /// <summary>
    /// press holds whether Play Games reported authenticated when Awake ran. SingInSingOut uses it
    /// to choose between signing in and signing out, and nothing here refreshes it after either
    /// call.
    /// </summary>
    [SerializeField]public bool press;
    
    [Header("Google Services")]
    [SerializeField] public Text text;

    [HideInInspector]
    public MainMenuControl mainMenuControl;

    [Header("Quality")]
    public Text textQuality;
    /// <summary>
    /// Holds 0, 1 or 2, which is used both as the label choice and as the QualitySettings level
    /// index.
    /// </summary>
    int whichQuality;

    [Header("Sound")]
    public Text textSoundBG;
    public Text textSoundFX;
    /// <summary>
    /// 1 means muted and 0 means on; any other stored value changes neither the label nor the audio
    /// state.
    /// </summary>
    public int onBGSound;
    public int onFXSound;

    [Header("Change Nick")]
    public GameObject changeNick;

    private SoundScene soundScene;

    void Awake()
    {
        soundScene = FindObjectOfType<SoundScene>();
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            text.text = I2.Loc.ScriptLocalization.Get("Logged");
            press = true;
        }
        else
        {
            text.text = I2.Loc.ScriptLocalization.Get("Offline");
            press = false;
        }
        
        // A first run finds no key and gets 0, which is Low quality.
        whichQuality = PlayerPrefs.GetInt("Qualidade", 0);
        UpdateTextQuality();

        // A missing key gives 0, so sound starts on. The Update calls apply the saved mute state
        // to AudioManager when the panel wakes.
        onBGSound = PlayerPrefs.GetInt("SoundBG", 0);
        UpdateTextBG();

        onFXSound = PlayerPrefs.GetInt("SoundFX", 0);
        UpdateTextFX();
    }

    public void SingInSingOut()
    {
        if (!press)
        {
            GameServices.SingIn();
        }
        else
        {
            GameServices.SingOut();
        }
    }

    // Quality ---------------------------------------------------------------

    public void ButtonQuality()
    {
        // Cycles 0 to 1 to 2 and back to 0. A stored value outside 0 to 2 matches no branch, so it
        // is saved unchanged.
        if (whichQuality == 2) { whichQuality = 0; }
        else if (whichQuality == 1) { whichQuality = 2; }
        else if (whichQuality == 0) { whichQuality = 1; }

        UpdateTextQuality();
        PlayerPrefs.SetInt("Qualidade", whichQuality);
    }
    /// <summary>
    /// Sets the label and applies the quality level together. An out-of-range value leaves both
    /// untouched.
    /// </summary>
    void UpdateTextQuality()
    {
        if (whichQuality == 0)
        {
            textQuality.text = I2.Loc.ScriptLocalization.Get("Low"); //Low
            QualitySettings.SetQualityLevel(0, true);
        }
        else if (whichQuality == 1)
        {
            textQuality.text = I2.Loc.ScriptLocalization.Get("Normal"); //Normal
            QualitySettings.SetQualityLevel(1, true);
        }
        else if (whichQuality == 2)
        {
            textQuality.text = I2.Loc.ScriptLocalization.Get("High"); //High
            QualitySettings.SetQualityLevel(2, true);
        }
    }

    // Sound ---------------------------------------------------------------
    public void ButtonBGSound()
    {
        // A value of 1 means the music is currently muted, so the press unmutes it and asks
        // SoundScene to start the menu music. Muting does not stop playback here.
        if (onBGSound == 1)
        {
            AudioManager.UnmuteBGS(true);
            onBGSound = 0;
            soundScene.StartSoundMenu();
        }
        else
        {
            AudioManager.MuteBGS(true);
            onBGSound = 1;
        }

        PlayerPrefs.SetInt("SoundBG", onBGSound);
        // Besides the label, this applies the same mute state a second time through AudioManager.
        UpdateTextBG();
    }
    void UpdateTextBG()
    {
        if (onBGSound == 1)
        {
            textSoundBG.text = I2.Loc.ScriptLocalization.Get("Off"); // Desligado
            AudioManager.MuteBGS(true);
        }
        else if (onBGSound == 0)
        {
            textSoundBG.text = I2.Loc.ScriptLocalization.Get("On"); // Ligado
            AudioManager.UnmuteBGS(true);
        }
    }
    public void ButtonFXSound()
    {
        // Same toggle as the background music, but without restarting any sound on unmute.
        if (onFXSound == 1)
        {
            AudioManager.UnmuteSFX(true);
            onFXSound = 0;
        }
        else
        {
            AudioManager.MuteSFX(true);
            onFXSound = 1;
        }
        PlayerPrefs.SetInt("SoundFX", onFXSound);
        UpdateTextFX();
    }

    void UpdateTextFX()
    {
        if (onFXSound == 1)
        {
            textSoundFX.text = I2.Loc.ScriptLocalization.Get("Off"); // Desligado
            AudioManager.MuteSFX(true);
        }
        else if (onFXSound == 0)
        {
            textSoundFX.text = I2.Loc.ScriptLocalization.Get("On"); // Ligado
            AudioManager.UnmuteSFX(true);
        }
    }

    // Change Nick ---------------------------------------------------------------

    public void ChangeNick()
    {
        // Only shows the nickname panel; the change itself is handled by that panel.
        changeNick.SetActive(true);
    }
}
