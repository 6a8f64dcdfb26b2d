/*
 * Pulses a low-health overlay image when the character takes damage, and swaps the red and green
 * fade objects back for FadeGreen. StartSetup must run first, because it subscribes StartFadeBlood
 * to the health's damage event. Each hit restarts a cycle of two coroutines. FadeBloodIn raises
 * fadeEnter, and BloodFade in Update ramps the shared timeFadeBlood up and clears the flag at 1.
 * FadeBloodOut then lowers it again and, while hp is 0 or 1, starts another pulse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BloodFadeUI : MonoBehaviour
{

    public GameObject redFade;
    public GameObject greenFade;

    [Header("Fade Blood")]
    public float fadeVelocity;
    public Image imageLowHP;


    /// <summary>
    /// Fade progress, held within 0 to 1 by the clamps in BloodFade; it is the only source of the
    /// overlay's alpha.
    /// </summary>
    float timeFadeBlood;
    float alphaColor;

    [HideInInspector]
    public bool fadeStay;
    [HideInInspector]
    public bool fadeEnter;
    [HideInInspector]
    public bool fadeOut;

    CharModel charModel;
    HudManager hudManager;
    [HideInInspector]
    public CamShakeSimple camShakeSimple;

    public void StartSetup(HudManager hud)
    {
        hudManager = hud;
        camShakeSimple = FindObjectOfType<CamShakeSimple>();

        Setup();
    }

    void Setup()
    {
        charModel = hudManager.charModel;
        charModel.health.onDamageTaken += StartFadeBlood;
    }

    void Update()
    {
        BloodFade();
    }

    /// <summary>
    /// Called every frame; timeFadeBlood moves between 0 and 1 at fadeVelocity per
    /// second and becomes alpha 0 to 255.
    /// </summary>
    public void BloodFade()
    {

        if (fadeEnter)
        {
            timeFadeBlood += Time.deltaTime * fadeVelocity;
        }

        // The clamp comes after the step, which keeps the byte cast in FadeControl in range; for
        // example, at fadeVelocity 2 a fade-in reaches 1 in half a second.
        if (timeFadeBlood > 1)
        {
            fadeEnter = false;
            timeFadeBlood = 1;
        }

        if (fadeOut)
        {
            timeFadeBlood -= Time.deltaTime * fadeVelocity;
        }

        if (timeFadeBlood < 0)
        {
            fadeOut = false;
            timeFadeBlood = 0;
        }

        alphaColor = timeFadeBlood * 255;

        FadeControl(alphaColor);
    }

    IEnumerator FadeBloodOut()
    {
        while (fadeOut)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // An hp of 0 or 1 loops back into FadeBloodIn, so the overlay keeps pulsing; any other hp
        // ends the cycle with the image transparent.
        if (charModel.health.hp >= 2 || charModel.health.hp < 0)
        {
            fadeStay = false;
        }
        else
        {
            StartCoroutine(FadeBloodIn());
        }
    }

    IEnumerator FadeBloodIn()
    {
        fadeEnter = true; fadeStay = true;

        while (fadeEnter)
        {
            yield return new WaitForSeconds(0.1f);
        }

        fadeOut = true;

        StartCoroutine(FadeBloodOut());
    }

    public void StartFadeBlood(int damage, bool isCritical)
    {
        // Stops any running pulse or green-fade coroutine, so that two cycles never drive the
        // flags at once.
        StopAllCoroutines();
        ResetFade();
        StartCoroutine(FadeBloodIn());
    }

    void FadeControl(float alphaColor)
    {
        // For example, alphaColor 127.5 becomes byte 127, a white tint at about half opacity.
        imageLowHP.color = new Color32(255, 255, 255, (byte)alphaColor);
    }

    public void ResetFade()
    {
        fadeEnter = false;
        fadeOut = false;
        fadeStay = false;
        timeFadeBlood = 0;
    }

    public void FadeGreen()
    {
        StopAllCoroutines();
        StartCoroutine(IEFadeGreen());
    }

    IEnumerator IEFadeGreen()
    {
        ResetFade();
        alphaColor = 0;
        yield return new WaitForSeconds(0.25f);

        // Runs 0.25 s after FadeGreen: it stops the camera shake, sets its intensity to 0.03 and
        // swaps the green fade object for the red one.
        camShakeSimple.startShaking = false;
        camShakeSimple.shakeIntensity = 0.3f / 10;
        redFade.SetActive(true);
        greenFade.SetActive(false);
        alphaColor = 0;

        FadeControl(alphaColor);
    }
}
