/*
 * Drives a charged rifle aim. While aim is held, two guide lines close in from a spread angle, the
 * weapon's aim variation shrinks and its rifle damage climbs toward full damage. Once both lines
 * are within 15 degrees, firing is allowed, the lines turn white and the field of view widens
 * toward 35. Release, dash, a fired shot or the owner's death all call ResetLinePosition. It
 * spreads the lines again, blocks firing, eases the camera back to 23 and restores the reduced
 * damage a second later. Setup needs weapon assigned first.
 */
using System.Collections;

using UnityEngine;

public class RifleLine : MonoBehaviour
{
    [HideInInspector] public Camera mainCamera;
    [HideInInspector] public Weapon weapon;
    public float aimVelocity;
    public float aimReset;
    float aimVariationVelocity;
    [Header("Lines")]
    public GameObject shiny;
    public GameObject lineL;
    public GameObject lineR;
    public Transform lineLeft;
    public Transform lineRight;
    public Gradient colorWhite;
    public Gradient colorRed;
    public LineRenderer lineRendererR;
    public LineRenderer lineRendererL;
    CharModel charModel;

    [Header("Line Position")]
    public bool pressOn;
    public bool backAim;
    public float valorPosition;
    public float valorPositionLeft;
    public float valorPositionRight;

    public void Setup()
    {
        StartCoroutine(IEStart());
    }
    IEnumerator IEStart()
    {
        HudManager hudManager = FindObjectOfType<HudManager>();
        yield return new WaitForSeconds(0.05f);
        // Only the local owner, or any client in offline mode, wires the input events; every
        // client still gets the reset and damage values below.
        if (weapon.photonView.isMine || PhotonNetwork.offlineMode)
        {
            hudManager.OnRifle += OnAIMRifle;
            hudManager.EndRifle += weapon.Shoot;
            hudManager.specialUI.onDash += ResetLinePosition;
            weapon.onShotFired += ResetLinePosition;
            hudManager.EndRifle += ResetLinePosition;
            hudManager.charControler.charModel.health.onDeath += ResetLinePosition;
        }
        ResetLinePosition();
        // Starts at a tenth of the weapon's damage: with Damage 100 it begins at 10. AjustAim adds
        // 10 per frame while aim variation remains and sets the full value once variation is used
        // up.
        weapon.rifleDamage = weapon.weaponData.Damage / 10;
        mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
        yield return new WaitForSeconds(1f);
        transform.parent = hudManager.charControler.transform;
        charModel = hudManager.charModel;

    }
    void LateUpdate()
    {
        if (pressOn)
        {
            AjustAim();
        }
        if (backAim)
        {
            AjustCam();
        }
    }
    void AjustAim()
    {
        if (valorPositionLeft > 0f) // SEM MIRA
        {
            valorPositionLeft -= aimVelocity;
        }
        else
        {
            valorPositionLeft = 0f;
        }

        if (valorPositionRight < 0f)
        {
            valorPositionRight += aimVelocity;
        }
        else
        {
            valorPositionRight = 0f;
        }

        if (weapon.aimVariation > 0f)
        {
            weapon.aimVariation -= aimVelocity;
            if (weapon.rifleDamage < weapon.weaponData.Damage)
            {
                weapon.rifleDamage += 10f;
            }
        }
        else
        {
            weapon.rifleDamage = weapon.weaponData.Damage;
            weapon.aimVariation = 0f;
        }
        // Lines start at plus and minus valorPosition and move aimVelocity per frame; with 30 and
        // 1, firing unlocks after 16 frames of holding, when the left line reaches 14.
        if (valorPositionLeft < 15f && valorPositionRight > -15f)
        {
            weapon.canShoot = true;
            shiny.SetActive(true);
            lineRendererR.colorGradient = colorWhite;
            lineRendererL.colorGradient = colorWhite;
            if (mainCamera.fieldOfView < 35f)
            {
                mainCamera.fieldOfView += 0.5f;
            }
        }
        lineLeft.localRotation = Quaternion.Euler(0, valorPositionLeft, 0);
        lineRight.localRotation = Quaternion.Euler(0, valorPositionRight, 0);
    }
    void AjustCam()
    {
        // Narrows the view one degree per frame until it reaches 23, then clamps it and stops
        // easing.
        if (mainCamera.fieldOfView > 23)
        {
            mainCamera.fieldOfView -= 1;
        }
        else
        {
            mainCamera.fieldOfView = 23;
            backAim = false;
        }
    }
    public void OnAIMRifle()
    {
        if (charModel != null)
        {
            charModel.running = false;
        }
        lineL.SetActive(true);
        lineR.SetActive(true);
        pressOn = true;
    }
    public void ResetLinePosition()
    {
        if (charModel != null)
        {
            charModel.running = true;
        }
        backAim = true;
        shiny.SetActive(false);
        weapon.aimVariation = aimReset;
        weapon.canShoot = false;
        pressOn = false;

        lineL.SetActive(false);
        lineR.SetActive(false);
        lineRendererR.colorGradient = colorRed;
        lineRendererL.colorGradient = colorRed;
        valorPositionLeft = valorPosition;
        valorPositionRight = -valorPosition;
        lineLeft.localRotation = Quaternion.Euler(0, valorPositionLeft, 0);
        lineRight.localRotation = Quaternion.Euler(0, valorPositionRight, 0);
        StartCoroutine(IEResetDamage());
    }
    IEnumerator IEResetDamage()
    {
        yield return new WaitForSeconds(1f);
        weapon.rifleDamage = weapon.weaponData.Damage / 10;
    }
}
