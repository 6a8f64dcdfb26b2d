/*
 * Runs three ability buttons for the local character. The special button refills over
 * ultimateCooldown seconds in LateUpdate and starts the controller's ultimate. The ultimate button
 * fills by specialCharge, which is gained per kill, and starts the controller's special. The dash
 * button calls the controller's dash and animates a reload fill. Setup must be called before any
 * button is used, because it caches the character and wires the charge and dash events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SpecialUI : MonoBehaviour
{
    private CharControler charControler;
    private CharModel charModel;

    [Header("Buttons Special")]
    public Image buttonSpecialReload;
    public Button buttonSpecial;

    public float currentFillSpecial;
    bool reloadFill;

    float fillButtonSpecial;


    [Header("Buttom Ultimate")]
    public Image buttonUltimateReload;
    public Button buttonUltimate;

    [Header("Dash")]
    public Image reloadDashFeedback;
    float reloadDash;
    public System.Action onDash;

    [Header("Sounds")]
    public AudioClip turrentSound;
    public AudioClip specialSound;

    public System.Action OnInvisible;
    public System.Action ActiveUltimate;
    public System.Action OnFillUltimate;

    public IconChanger specialIconChanger;
    public IconChanger ultimateIconChanger;

    private void Start()
    {
        // The icons stay hidden offline; Setup turns them on in online matches.
        if (ultimateIconChanger != null)
        {
            ultimateIconChanger.gameObject.SetActive(false);
        }

        if (specialIconChanger != null)
        {
            specialIconChanger.gameObject.SetActive(false);
        }
    }

    public void Setup(HudManager _hudManager)
    {
        if (!PhotonNetwork.offlineMode)
        {
            ultimateIconChanger.gameObject.SetActive(true);
            specialIconChanger.gameObject.SetActive(true);
        }
        OnFillUltimate += FillButtonUltimate;
        // Starts the special button on cooldown from zero as soon as the HUD is set up.
        reloadFill = true;

        // Bots keep the default icons.
        if (ultimateIconChanger != null && specialIconChanger != null && !_hudManager.charModel.isBot)
        {
            ultimateIconChanger.SetIcon(Singleton<PlayerData>.Instance.equippedWeaponSkin);
            specialIconChanger.SetIcon((Singleton<PlayerData>.Instance.equippedHero));
        }

        charControler = _hudManager.charControler;
        charModel = _hudManager.charModel;

        // The ultimate button fills by charge gained, not by time: each of the hero's kills gains
        // ultimateCharge (zombies offline, players online).
        charModel.onSpecialChargeTake += FillButtonUltimate;
        if (PhotonNetwork.offlineMode) _hudManager.onKillZombies += GainCharge;
        charModel.onCharKilled += (killed, killer) => GainCharge();
        FillButtonUltimate();

        if(!charModel.isBot)
        {
            // Order matters: DashStart runs first, then ReloadCouroutine checks canDash as
            // DashStart left it.
            onDash += charControler.DashStart;
            onDash += ReloadCouroutine;
        }
    }

    private void LateUpdate()
    {
        if (reloadFill)
        {
            FillButtonSpecial();
        }
    }

    public void InokeSpecial()
    {
        if (charModel.health.hp > 0)
        {
            // currentFillSpecial was reset to 0 when the last cooldown finished, so the refill
            // starts from empty.
            reloadFill = true;
            buttonSpecial.interactable = false;

            if (specialSound != null)
            {
                AudioManager.PlaySFX(specialSound);
            }
            // Uses the local player's controller rather than the cached charControler.
            MatchFSM.localPlayer.CharControler.StartUltimate();
            if (ActiveUltimate != null) ActiveUltimate();
        }
    }

    void FillButtonSpecial()
    {
        currentFillSpecial += Time.deltaTime;//passa o tempo atual
        // For example, with ultimateCooldown 10 the fill is 0.5 after 5 seconds; once the elapsed
        // time passes 10, the button is enabled and the counter resets.
        fillButtonSpecial = currentFillSpecial / charModel.ultimateCooldown;
        buttonSpecialReload.fillAmount = fillButtonSpecial;


        if (currentFillSpecial > charModel.ultimateCooldown)
        {
            buttonSpecial.interactable = true;
            reloadFill = false;
            currentFillSpecial = 0;
        }
    }


    public void InokeUltimate()
    {
        if (charModel.health.hp > 0)
        {

            buttonUltimate.interactable = false;
            // Spends the whole charge and redraws the bar as empty.
            charModel.specialCharge = 0;
            FillButtonUltimate();

            if (turrentSound != null)
            {
                AudioManager.PlaySFX(turrentSound);
            }
            MatchFSM.localPlayer.CharControler.StartSpecial();
        }

    }

    void GainCharge()
    {
        charModel.specialCharge += charModel.ultimateCharge;
    }

    void FillButtonUltimate()
    {
        // A charge of 1 means full; for example, with ultimateCharge 0.25, four kills enable the
        // button. Only InokeUltimate makes it non-interactable again.
        float _currentUltimateCharge = charModel.specialCharge;

        if (_currentUltimateCharge >= 1)//se a tecla especial for 1 habilita o botão especial
        {
            buttonUltimate.interactable = true;
        }

        float fillButtonUltimate = _currentUltimateCharge / 1; // calcular a diferença do tempo do especial atual com o especial tempo
        buttonUltimateReload.fillAmount = fillButtonUltimate;
    }

    public void ButtonDash()
    {
        if (charModel.health.hp > 0)
            onDash();
    }

    void ReloadCouroutine()
    {
        if (charModel.canDash == false)
        {
            StartCoroutine(ReloadDashRoutine());
        }
    }

    IEnumerator ReloadDashRoutine()
    {
        // reloadDash rises by 0.05 per 0.1 s of real time, so the fill reaches 1 after about
        // delayDash times 2 seconds; for example, a delayDash of 1 takes about 2 s.
        reloadDash = 0;
        while (reloadDash <= charModel.delayDash)
        {
            charModel.canDash = true;
            reloadDash += 0.05f;
            ChangeReloadDash(reloadDash, charModel.delayDash);

            yield return new WaitForSecondsRealtime(0.1f);
        }

        charModel.canDash = false;
    }

    void ChangeReloadDash(float progress, float duration)
    {
        reloadDashFeedback.fillAmount = (progress / duration);
    }

}
