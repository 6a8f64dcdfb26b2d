/*
 * Gives the hero a fixed pistol when HudManager fires loadStart. After one second it loads
 * pistolID with skinPistolID and removes the current weapon model; half a second later it rebuilds
 * the weapon animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SurvivalMode : MonoBehaviour
{
    public HudManager hudManager;

    public string pistolID;
    public string skinPistolID;

    void Start()
    {
        hudManager.loadStart += ChangeHeroWeapon;
    }

    void ChangeHeroWeapon()
    {
        StartCoroutine(IEChangeWeapon());
    }

    IEnumerator IEChangeWeapon()
    {
        yield return new WaitForSeconds(1.0f);

        hudManager.charControler.charModel.weapon.weaponData.LoadData(pistolID);
        hudManager.charControler.charModel.weapon.weaponData.EquippedWeaponSkin = skinPistolID;

        // Destroy is deferred to the end of the frame, so the object can still be hidden and its
        // reference cleared right after.
        Destroy(hudManager.charView.weaponAppearence);
        hudManager.charView.weaponAppearence.SetActive(false);
        hudManager.charView.weaponAppearence = null;

        yield return new WaitForSeconds(0.5f);

        hudManager.charControler.charView.SetUpWeaponAnimation();
    }
}
