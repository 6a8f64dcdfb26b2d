using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD part for the local hero's weapon: the reload bar with the magazine count, and the melee
/// button that shakes when the hero should use it (a worm has grabbed the hero).
/// </summary>
public class WeaponUI : MonoBehaviour
{
    [Header("Reload")]
    public GameObject reloadObj;
    public Image reloadFill;
    public Text bulletsText;

    [Header("Melee")]
    public Transform buttonMelee;
    public float shakeTime = 0.5f;
    public float shakeIntensity = 5f;

    HudManager hudManager;
    Weapon weapon;
    Vector3 buttonMeleePosition;
    bool shakingMelee;

    /// <summary>
    /// Hooks the reload events of the HUD's hero; safe to call again (HudManager and StartUI both
    /// call it), the handlers are not added twice.
    /// </summary>
    public void SetUp()
    {
        hudManager = GetComponent<HudManager>();
        weapon = hudManager.charModel.weapon;

        weapon.OnReloadChanged -= ChangeReloadState;
        weapon.onReloadStart -= OnReloadUI;
        weapon.onReloadEnd -= EndReloadUI;
        weapon.OnReloadChanged += ChangeReloadState;
        weapon.onReloadStart += OnReloadUI;
        weapon.onReloadEnd += EndReloadUI;
    }

    void OnReloadUI()
    {
        reloadObj.SetActive(true);
    }

    void EndReloadUI()
    {
        reloadObj.SetActive(false);
    }

    void ChangeReloadState(float progress, float duration, int magazine, int bullets)
    {
        reloadFill.fillAmount = progress / duration;
        bulletsText.text = bullets + "/" + magazine;
    }

    /// <summary>
    /// The melee button: the HUD's hero starts a swing.
    /// </summary>
    public void ButtonMelee()
    {
        hudManager.charModel.melee.onMeleeStarted();
    }

    /// <summary>
    /// Jitters the melee button around its place for shakeTime seconds, then puts it back.
    /// </summary>
    public void ShakeButtonMelee()
    {
        if (shakingMelee)
            return;

        StartCoroutine(ShakeMeleeRoutine());
    }

    IEnumerator ShakeMeleeRoutine()
    {
        shakingMelee = true;
        buttonMeleePosition = buttonMelee.localPosition;

        float time = 0f;
        while (time < shakeTime)
        {
            buttonMelee.localPosition = buttonMeleePosition + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * shakeIntensity;
            yield return null;
            time += Time.deltaTime;
        }

        buttonMelee.localPosition = buttonMeleePosition;
        shakingMelee = false;
    }
}
