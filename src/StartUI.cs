/*
 * Plays the pre-match countdown and then starts the match. StartCountdown caches the HudManager
 * and runs TimeStart, which shows the timing screen, starts the music, and steps a sprite through
 * get ready, 3, 2, 1 and ready. It then moves the scene's AudioListener onto the local player's
 * character, calls HudManager.gameStart and hides the screen. The whole sequence takes about 6.5
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartUI : MonoBehaviour
{
    private WeaponUI weaponUI;
    private HudManager hudManager;

    [HideInInspector]
    public int whichControl;  //0 = mobile / 1 = pc

    public SoundScene soundScene;
    public GameObject timeScreen;
    public GameObject fakeLoading;

    [Header("Start Assets")]
    public Image spriteImage;
    public Sprite spriteGetReady;
    public Sprite sprite3;
    public Sprite sprite2;
    public Sprite sprite1;
    public Sprite spriteReady;
    public GameObject textBase;

    [Header("Audio")]
    public AudioClip startSound;

    PhotonView photonView;

    private IEnumerator TimeStart()
    {
        // WeaponUI is looked up first, because weaponUI.SetUp is called during the countdown.
        SetUp();
        yield return new WaitForSeconds(1);

        timeScreen.SetActive(true);
        hudManager.loadStart();

        spriteImage.sprite = spriteGetReady;
        yield return new WaitForSeconds(1);

        soundScene.StartSoundBG();


        // Invoked only when something has subscribed to countStart.
        if (hudManager.countStart != null)
            hudManager.countStart();


        AudioManager.PlaySFX(soundScene.startSound);

        textBase.SetActive(true);
        fakeLoading.SetActive(false);

        yield return new WaitForSeconds(0.99f);

        // Each step hides the text for 0.01 s while the sprite changes, then shows it again; the
        // "1" step lasts 0.49 s instead of 0.99 s.
        textBase.SetActive(false);
        spriteImage.sprite = sprite3;
        yield return new WaitForSeconds(0.01f);

        textBase.SetActive(true);
        yield return new WaitForSeconds(0.01f);

        // The weapon HUD is set up during the "3" step.
        weaponUI.SetUp();

        yield return new WaitForSeconds(0.99f);

        textBase.SetActive(false);
        spriteImage.sprite = sprite2;
        yield return new WaitForSeconds(0.01f);

        textBase.SetActive(true);
        yield return new WaitForSeconds(0.99f);

        textBase.SetActive(false);
        spriteImage.sprite = sprite1;
        yield return new WaitForSeconds(0.01f);

        textBase.SetActive(true);
        yield return new WaitForSeconds(0.49f);

        textBase.SetActive(false);
        spriteImage.sprite = spriteReady;
        yield return new WaitForSeconds(0.01f);

        textBase.SetActive(true);
        // A realtime wait, so it is unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(1);

        if (FindObjectOfType<AudioListener>() != null)
        {
            // Audio stays muted until the Unmute below, which runs only for the local non-bot
            // character.
            AudioManager.Mute();

            yield return new WaitForSeconds(0.05f);

            AudioListener audioListener = FindObjectOfType<AudioListener>();
            Destroy(audioListener);
        }

        if (hudManager.charModel.photonView.isMine && !hudManager.charModel.isBot)
        {
            // The listener goes on the local, non-bot character, so sound is heard from its
            // position.
            hudManager.charModel.gameObject.AddComponent<AudioListener>();
            yield return new WaitForSeconds(0.05f);
            AudioManager.Unmute();
        }

        StartMatch();

        GameStartUI();
    }

    void StartMatch()
    {
        hudManager.gameStart(); // inicia a fase com os zumbis nascendo
    }

    private void Start()
    {
        photonView = gameObject.GetPhotonView();
    }

    public void StartCountdown()
    {
        hudManager = GetComponent<HudManager>();
        StartCoroutine(TimeStart());
    }

    void SetUp()
    {
        weaponUI = GetComponent<WeaponUI>();
    }

    void GameStartUI()
    {
        timeScreen.SetActive(false);
    }
}
