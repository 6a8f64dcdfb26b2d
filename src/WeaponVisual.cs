using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponVisual : MonoBehaviour {

    public HandEquipped handEquipped;
    public Transform muzzlePoint;
    public Transform muzzleSheelPoint;
    public GameObject shiny;
    public Material materialGun;
    public MeshRenderer meshGun;
    public Buff special;

    public RifleLine rifleLine;

    public enum HandEquipped
    {
        RIGHT,
        LEFT
    }

    CharModel charModel;
    Weapon weapon;

    /// <summary>
    /// Gives the Weapon this model's shell point. It gives the character the special buff and, when
    /// textureChange exists, the gun mesh and material.
    /// </summary>
    public void Setup(CharModel _model, Weapon _weapon) {
        charModel = _model;
        weapon = _weapon;
        weapon.shellMuzzle = muzzleSheelPoint;

        charModel.special = special;


        if (charModel.textureChange != null)
        {
            charModel.textureChange.meshGun = meshGun;
            charModel.textureChange.matGun = materialGun;
        }

        StartCoroutine(SetupMuzzlePosition());
    }

    IEnumerator SetupMuzzlePosition() {
        // The muzzle is reparented 0.1 s after Setup and zeroed onto muzzlePoint another 0.5 s
        // later.
        yield return new WaitForSeconds(0.1f);
        weapon.Muzzle.parent = muzzlePoint;
        weapon.muzzleReference = muzzlePoint;
        yield return new WaitForSeconds(0.5f);
        weapon.Muzzle.localPosition = Vector3.zero;

        // The rifle line is set up only for "rifle" bullets on the locally owned hero; a bot (owned
        // by the master) fires its rifle as any gun, not by the local HUD's aim.
        if (weapon.weaponData.BulletResourceName == "rifle" && charModel.photonView.isMine && !charModel.isBot) {
            weapon.onRifle = true;
            rifleLine.weapon = this.weapon;
            rifleLine.shiny = shiny;
            rifleLine.Setup();
        }


    }
}
