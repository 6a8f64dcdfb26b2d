/*
 * Makes the buffed character stealthy for the buff's duration and breaks stealth briefly whenever
 * its weapon fires. DoBuff sets stealth on both the view and the model and hooks the weapon's
 * onShotFired. Each shot restarts a routine that reveals the character for timeToGetInvisible
 * seconds. When the buff ends, DisableBuff cancels any pending re-hide before clearing stealth.
 */
using System.Collections;
using UnityEngine;

public class BuffStealth : Buff
{
    public CharView charView;

    public float timeToGetInvisible;

    Coroutine temporaryDisableCoroutine;

    public override void DoBuff(BuffControl _controller)
    {
        // As in the base, an inactive character gets no effects (the base leaves controller unset).
        if (!_controller.charModel.CharControler.activeChar) return;
        base.DoBuff(_controller);

        charView = controller.GetComponent<CharModel>().CharView;

        charView.SetStealth(true);
        charView.charModel.IsStealth = true;
        
        onBuffEnded += DisableBuff;

        controller.charModel.weapon.onShotFired += TemporaryDisable;
    }

    private void DisableBuff()
    {
        StopTemporaryDisable();

        charView.SetStealth(false);
        charView.charModel.IsStealth = false;
        Destroy(gameObject);
    }

    void TemporaryDisable()
    {
        // The older routine is stopped first, so rapid shots extend the visible window instead of
        // an earlier routine re-hiding too soon.
        StopTemporaryDisable();
        temporaryDisableCoroutine = StartCoroutine(TemporaryDisableRoutine());

    }

    void StopTemporaryDisable()
    {
        if (temporaryDisableCoroutine != null)
        {
            StopCoroutine(temporaryDisableCoroutine);
            temporaryDisableCoroutine = null;
        }
    }

    void OnDestroy()
    {
        StopTemporaryDisable();

        if (controller != null)
            controller.charModel.weapon.onShotFired -= TemporaryDisable;

        onBuffEnded -= DisableBuff;
    }

    IEnumerator TemporaryDisableRoutine()
    {
        charView.SetStealth(false);
        charView.charModel.IsStealth = false;

        yield return new WaitForSeconds(timeToGetInvisible);

        charView.charModel.IsStealth = true;
        charView.SetStealth(true);
    }



}
