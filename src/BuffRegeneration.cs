/*
 * Heals or damages the buffed character by a fixed amount at a steady interval while the buff
 * lasts. DoBuff takes the Health before the base starts the countdown, then starts the loop. The
 * onBuffEnded callback stops the loop.
 */
using System.Collections;
using UnityEngine;

public class BuffRegeneration : Buff
{
    public enum RegenerationType
    {
        HEALTH,
        DAMAGE,
    }

    public RegenerationType regenType;
    public Health health;
    public float timeBetweenRegen;
    public int amount;
    int _durationStep;
    Coroutine regenerationCoroutine;


    public override void DoBuff(BuffControl _controller)
    {
        CharModel model = _controller.GetComponent<CharModel>();

        //If character is no ativo, nao deixa efeitos de buffs acontecerem
        if (!model.CharControler.activeChar) return;


        health = model.health;

        base.DoBuff(_controller);

        onBuffEnded += StopRegeneration;

        regenerationCoroutine = StartCoroutine(RegenerationRoutine());
    }

    private void StopRegeneration()
    {
        if (regenerationCoroutine != null)
            StopCoroutine(regenerationCoroutine);
    }

    IEnumerator RegenerationRoutine()
    {
        while (true)
        {
            // The wait comes first, so the first tick lands one interval after the start. With a
            // duration of 5 and an interval of 2, ticks land at 2 and 4.
            yield return new WaitForSeconds(timeBetweenRegen);
            switch (regenType)
            {
                case RegenerationType.HEALTH:
                    health.Heal(amount);
                    break;
                case RegenerationType.DAMAGE:
                    health.Damage(amount, false, null);
                    break;
            }
        }

    }
}
