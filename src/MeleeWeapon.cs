using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The hero's melee weapon: damages the targets CharControler hands it and times the swing.
/// While the swing lasts, hiting blocks another melee; at its end CharView puts the melee model
/// back and raises onMeleeEnded.
/// </summary>
public class MeleeWeapon : MonoBehaviour
{
    public int damage;
    // Seconds a swing lasts.
    public float hitDuration = 0.5f;
    public bool hiting;

    public Action onMeleeStarted;
    public Action onMeleeEnded;

    CharModel charModel;
    CharView charView;

    void Awake()
    {
        charModel = GetComponentInParent<CharModel>();
        charView = GetComponentInParent<CharView>();
    }

    public void Attack(Health target)
    {
        target.Damage(damage, false, charModel);
    }

    public void MeleeStart()
    {
        StartCoroutine(MeleeRoutine());
    }

    IEnumerator MeleeRoutine()
    {
        hiting = true;
        yield return new WaitForSeconds(hitDuration);
        hiting = false;
        charView.EndMelee();
    }
}
