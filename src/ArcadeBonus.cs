/*
 * Offers a random weapon at a pickup that costs coins. When the pickup is enabled, it shows one
 * gun model and sets the TouchDebitCoin price from that gun's gunsValue entry. When a
 * Player-tagged collider enters, the swap coroutine runs only if the coin balance covers that
 * price, and DoDebit is called either way. The coroutine freezes the hero, loads the chosen weapon
 * data and a random skin, and replaces the weapon model. It then refills and reloads, and finally
 * hides the effects and the whole pickup before handing control back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArcadeBonus : MonoBehaviour
{
    public GameObject objArcade;
    public GameObject effectsObj;
    public TouchDebitCoin touchDebit;

    /// <summary>
    /// gunsObj, gunsValue and weaponID are all indexed by the same randomGun value, so the entries
    /// at one index must describe one weapon.
    /// </summary>
    public GameObject[] gunsObj;
    public int[] gunsValue;

    [Header("Weapons")]
    public string[] weaponID;
    public string[] skinShotgun;
    public string[] skinAssault;
    public string[] skinRifle;
    public string[] skinBazooka;
    public string[] skinGrenade;
    public string[] skinMinigun;
    public string[] skinPistol;
    string weaponSkin;

    int randomGun;

    HudManager hudManager;

    System.Action onDebitPaid;

    void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
    }

    void OnEnable()
    {
        // Every model is hidden first, so only the newly drawn gun is visible each time the pickup
        // is re-enabled.
        for(int i = 0; i < gunsObj.Length; i++)
        {
            gunsObj[i].SetActive(false);
        }

        ShuffleGun();
    }

    void ShuffleGun()
    {
        randomGun = Random.Range(0, weaponID.Length - 1);

        gunsObj[randomGun].SetActive(true);

        // The price is set before SetupTouchDebit so the debit is prepared with this gun's cost.
        touchDebit.price = gunsValue[randomGun];

        touchDebit.SetupTouchDebit(0, onDebitPaid);
    }

    void ChangeHeroWeapon()
    {
        StartCoroutine(IEChangeWeapon());
    }

    void ShuffleSkin()
    {
        // Integer Random.Range excludes the upper bound, so skinID is 0 to 2 and each skin array
        // used below needs at least three entries.
        int skinID = Random.Range(0, 3);
        // The index order is shotgun, assault, rifle, minigun, grenade, bazooka; any other
        // randomGun leaves weaponSkin with its previous value.
        if (randomGun == 0)
        {
            weaponSkin = skinShotgun[skinID];
        }
        if (randomGun == 1)
        {
            weaponSkin = skinAssault[skinID];
        }
        if (randomGun == 2)
        {
            weaponSkin = skinRifle[skinID];
        }
        if (randomGun == 3)
        {
            weaponSkin = skinMinigun[skinID];
        }
        if (randomGun == 4)
        {
            weaponSkin = skinGrenade[skinID];
        }
        if (randomGun == 5)
        {
            weaponSkin = skinBazooka[skinID];
        }
    }

    IEnumerator IEChangeWeapon()
    {
        // The fire callbacks are cleared first so the old weapon stops reacting to input during
        // the swap.
        hudManager.OnRifle      = null;
        hudManager.EndRifle     = null;

        hudManager.charControler.charModel.weapon.onShotFired   = null;

        ShuffleSkin();

        yield return new WaitForSeconds(0.1f);

        Vector2 stopAnimation = new Vector2(0.0f, 0.0f);
        hudManager.charControler.charView.ControlAnimation(0, stopAnimation, 0, 0);

        // The hero stays inactive until the last line of the coroutine, after the new weapon is
        // loaded and reloaded.
        hudManager.charControler.activeChar = false;

        yield return new WaitForSeconds(0.1f);

        effectsObj.SetActive(true);

        hudManager.charControler.charModel.weapon.onRifle      = false;
        hudManager.charControler.charModel.weapon.onShotgun    = false;

        hudManager.charControler.charModel.weapon.weaponData.LoadData(weaponID[randomGun]);
        hudManager.charControler.charModel.weapon.weaponData.EquippedWeaponSkin = weaponSkin;

        hudManager.charControler.charView.SetUpWeaponAnimation();
        
        yield return new WaitForSeconds(0.1f);

        // Destroy takes effect at the end of the frame, so the SetActive call on the next line
        // still reaches the object and hides it at once.
        Destroy(hudManager.charView.weaponAppearence);
        hudManager.charView.weaponAppearence.SetActive(false);
        hudManager.charView.weaponAppearence = null;

        yield return new WaitForSeconds(1.0f);

        // The pool is filled from the weaponData loaded above, so this must come after LoadData.
        hudManager.charControler.charModel.weapon.FillPool(hudManager.charControler.charModel.weapon.weaponData);

        yield return new WaitForSeconds(0.2f);

        hudManager.charControler.charModel.weapon.Reload();
        hudManager.charControler.charView.SetUpWeaponAnimation();

        yield return new WaitForSeconds(0.1f);

        effectsObj.SetActive(false);
        objArcade.SetActive(false);

        hudManager.charControler.activeChar = true;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Only the weapon swap depends on the balance check; the debit call below runs on
            // every Player entry.
            if (touchDebit.coinManager.currentCoin >= touchDebit.price)
            {
                ChangeHeroWeapon();
            }

            touchDebit.DoDebit();
        }
    }
}
