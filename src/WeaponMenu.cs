/*
 * Drives the weapon menu. On enable, it selects the equipped weapon, fills in its stats and loads
 * each skin button from that weapon's skin list. Choosing a skin shows its mesh and sets an
 * equip-button mode from level requirements, ownership and the equipped skin; Equip and the
 * purchase popup then act on that mode. A purchase is sent to GameSparks, and on success the skin
 * is equipped while OnSkinEquipped waits for the player data reload to refresh the view.
 * chosenWeapon, chosenSkin, lastSkinID and equipButtonMode are the state these steps share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Core;

public class WeaponMenu : MonoBehaviour
{
    public Text damageText;
    public Text bulletsInMagText;
    public Text rateOfFireText;
    public Text reloadSpeed;
    public Text criticalChance;
    public Text stability;
    public Text handling;
    public Text range;
    public Text weaponName;
    public Localize localize;

    public Image equipButton;
    public Text equipButtonText;
    public EquipButtonMode equipButtonMode;

    private WeaponData chosenWeapon;
    public WeaponSkinData chosenSkin;
    public WeaponSkinData[] weaponSkinButtons;
    public WeaponData[] weapons;
    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;

    public Color equipButtonBuy;
    public Color equipButtonNoWeapon;
    public Color equipButtonEquipped;
    public Color equipButtonEnabled;
    public Color equipButtonBlocked;

    public AudioClip soundPurchase;
    public AudioClip soundEquip;
    public AudioClip soundError;

    public IconChanger iconManager;
    public GameObject renderWEAPON;
    public Transform pivotEffect;

    /// <summary>
    /// Localized currency word placed in the purchase question.
    /// </summary>
    private string tapeOrcoin;
    private string lastSkinID;

    private int requirementLevel;
    /// <summary>
    /// Copied from the chosen skin's first flag in ChangeSkin. It picks the currency word and which
    /// purchase check runs.
    /// </summary>
    private bool firtConfirm = false;

    void OnEnable()
    {
        // Cleared so that the equality guard in SelectWeapon lets the equipped weapon be shown
        // again.
        chosenWeapon = null;
        chosenSkin = null;

        Singleton<PlayerData>.Instance.OnDataLoaded += CheckEquippedSkinFeedback;

        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].RefreshData();
            // Only the weapon whose id matches the equipped one is selected: at once if its data
            // is loaded, otherwise when its onDataLoaded fires.
            if (weapons[i].id == Singleton<PlayerData>.Instance.equippedWeapon)
            {
                if (!weapons[i].dataLoaded)
                {
                    weapons[i].onDataLoaded += SelectWeapon;
                }
                else
                {
                    SelectWeapon(weapons[i]);
                }
                
                Debug.Log("SELECTING: " + weapons[i].WeaponName);
                weaponName.text = ScriptLocalization.Get(weapons[i].WeaponName);
            }
        }
    }

    void OnDisable()
    {
        // Unsubscribes the handlers added in OnEnable and on a purchase so repeated
        // enable/disable cycles do not stack duplicate callbacks.
        Singleton<PlayerData>.Instance.OnDataLoaded -= CheckEquippedSkinFeedback;
        Singleton<PlayerData>.Instance.OnDataLoaded -= OnSkinEquipped;
        renderWEAPON.SetActive(false);
        // Cleared so that reopening the menu does not skip the first ChangeSkin call as a repeat.
        lastSkinID = null;
    }

    public void ChangeSkin(WeaponSkinData skinData)
    {
        // Picking the skin already shown does nothing, so the effect and the resource loads run
        // once per change.
        if (lastSkinID == skinData.id)
        {
            return;
        }

        if (this.gameObject.activeSelf)
        {
            StartCoroutine(IEOpenRender());
        }

        chosenSkin = skinData;

        lastSkinID = skinData.id;
        firtConfirm = skinData.first;

        Debug.Log("URL: Weapon_Skins/" + Singleton<MetaData>.Instance.weapons[chosenWeapon.id].GetString("weapon_name") + "/" + Singleton<MetaData>.Instance.weaponSkin[chosenSkin.id].GetString("skin_name"));

        // The mesh and materials come from a resource at Weapon_Skins/<weapon_name>/<skin_name>,
        // both names read from metadata. A missing resource makes the load return null.
        meshFilter.mesh = Resources.Load<MeshFilter>("Weapon_Skins/" + Singleton<MetaData>.Instance.weapons[chosenWeapon.id].GetString("weapon_name") + "/" + Singleton<MetaData>.Instance.weaponSkin[chosenSkin.id].GetString("skin_name")).sharedMesh;
        meshRenderer.materials = Resources.Load<MeshRenderer>("Weapon_Skins/" + Singleton<MetaData>.Instance.weapons[chosenWeapon.id].GetString("weapon_name") + "/" + Singleton<MetaData>.Instance.weaponSkin[chosenSkin.id].GetString("skin_name")).sharedMaterials;


        iconManager.SetIcon(skinData.id);

        // A weapon above the account level locks every skin, before the skin's own requirement is
        // checked. For example, at level 5 a requirement of 8 stops here.
        if (Singleton<MetaData>.Instance.weapons[chosenWeapon.id].BaseData.ContainsKey("requirement"))
        {
            if ((int)Singleton<MetaData>.Instance.weapons[chosenWeapon.id].BaseData["requirement"] > Singleton<AccountData>.Instance.level)
            {
                SetEquipButton(EquipButtonMode.NOT_UNLOCKED);
                return;
            }
        }

        if (Singleton<MetaData>.Instance.weaponSkin[skinData.id].BaseData.ContainsKey("requirement"))
        {
            if ((int)Singleton<MetaData>.Instance.weaponSkin[skinData.id].BaseData["requirement"] > Singleton<AccountData>.Instance.level)
            {
                SetEquipButton(EquipButtonMode.NOT_UNLOCKED);
                return;
            }
        }

        // Mode order: equipped beats owned. An unowned skin is buyable only if the weapon is
        // owned, or if it is the weapon's first skin, which is then sold at the weapon's prices.
        // Any other skin stays blocked.
        if (Singleton<PlayerData>.Instance.equippedWeaponSkin == skinData.id)
        {
            SetEquipButton(EquipButtonMode.EQUIPPED);
        }
        else if (skinData.hasSkin)
        {
            SetEquipButton(EquipButtonMode.EQUIP);
        }
        else
        {
            if (!chosenWeapon.hasWeapon)
            {
                if(skinData.first)
                {
                    SetEquipButton(EquipButtonMode.PURCHASE, chosenWeapon.HardPrice, chosenWeapon.SoftPrice);
                }
                else
                {
                    SetEquipButton(EquipButtonMode.BLOCKED);
                }
            }
            else if (chosenWeapon.hasWeapon)
            {
                SetEquipButton(EquipButtonMode.PURCHASE, skinData.hardPrice, skinData.softPrice);
            }
        }
    }
    IEnumerator IEOpenRender()
    {
        // The render is hidden for 0.5 s while the spawn effect plays, then shown again.
        Ez.Pooly.Pooly.Spawn("FX_weapon_respawnUI", pivotEffect.position, Quaternion.identity);

        renderWEAPON.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        renderWEAPON.SetActive(true);
    }
    public void SelectWeapon(WeaponData weapon)
    {
        // Não atualizar caso já esteja selecionado
        if (chosenWeapon == weapon)
        {
            return;
        }

        // Fills the stat texts, adding " s" to the reload time and " %" to the critical chance.
        damageText.text = weapon.Damage.ToString();
        bulletsInMagText.text = weapon.MagSize.ToString();
        rateOfFireText.text = weapon.RateOfFire.ToString();
        reloadSpeed.text = weapon.ReloadSpeed.ToString() + " s";
        criticalChance.text = weapon.CriticalChance.ToString() + " %";
        stability.text = weapon.Stability.ToString();
        handling.text = weapon.Handling.ToString();
        range.text = weapon.Range.ToString();

        if (localize != null)
            localize.SetTerm(weapon.WeaponName);

        // A weapon above the account level shows the locked mode as soon as it is selected.
        if (Singleton<MetaData>.Instance.weapons[weapon.id].BaseData.ContainsKey("requirement"))
        {
            if ((int)Singleton<MetaData>.Instance.weapons[weapon.id].BaseData["requirement"] > Singleton<AccountData>.Instance.level)
            {
                SetEquipButton(EquipButtonMode.NOT_UNLOCKED);
            }
        }

        for (int i = 0; i < weaponSkinButtons.Length; i++)
        {

            // LoadData sets dataLoaded back to true when it returns, before the inventory reply.
            // Button i loads weapon.skins[i], so the weapon must list at least as many skins as
            // there are buttons.
            weaponSkinButtons[i].dataLoaded = false;
            weaponSkinButtons[i].LoadData(weapon.skins[i]);
        }

        var noSkinEquipped = true;

        // noSkinEquipped stays true when none of this weapon's skins matches the compared equipped
        // id; the first skin button is then flagged as the default to equip.
        for (int i = 0; i < weapon.skins.Count; i++)
        {
            if (weapon.skins[i] == Singleton<PlayerData>.Instance.equippedWeaponSkin)
                noSkinEquipped = false;
        }

        // Assigned only after the skin buttons are loaded. Anything that reads chosenWeapon during
        // that loop still sees the previous weapon.
        chosenWeapon = weapon;

        if (noSkinEquipped)
            weaponSkinButtons[0].gameObject.GetComponent<SelectSkinWeapon>().defaultToEquip = true;
    }

    public void SetEquipButton(EquipButtonMode mode, int hardPrice = 0, int softPrice = 0)
    {
        // Stored so that Equip can refuse the equipped, blocked and locked modes.
        equipButtonMode = mode;

        equipButton.gameObject.SetActive(true);
        equipButtonText.gameObject.SetActive(true);

        
        switch (mode)
        {
            case EquipButtonMode.EQUIP:
                equipButton.color = equipButtonEnabled;
                equipButtonText.text = ScriptLocalization.Get("Equip");
                break;
            case EquipButtonMode.EQUIPPED:
                equipButton.color = equipButtonEquipped;
                equipButtonText.text = ScriptLocalization.Get("Equipped");
                break;
            case EquipButtonMode.PURCHASE:
                equipButton.color = equipButtonBuy;
                equipButtonText.text = ScriptLocalization.Get("Buy");
                break;
            case EquipButtonMode.NOWEAPON:
                equipButton.color = equipButtonNoWeapon;
                equipButtonText.text = ScriptLocalization.Get("WeaponNecessary");
                break;
            case EquipButtonMode.BLOCKED:
                equipButton.color = equipButtonBlocked;
                equipButtonText.text = ScriptLocalization.Get("Blocked");
                break;
            // For example, with a weapon requirement of 10, level 12 and a skin requirement of 15
            // on a skin that is not first, the label reads 15.
            case EquipButtonMode.NOT_UNLOCKED:
                // The weapon's requirement is shown for a first skin or a locked weapon, otherwise
                // the skin's; ChangeSkin checks the weapon's lock first too.
                if (!chosenSkin.first && !(Singleton<MetaData>.Instance.weapons[chosenWeapon.id].GetInt("requirement") > Singleton<AccountData>.Instance.level))
                {
                    requirementLevel = Singleton<MetaData>.Instance.weaponSkin[chosenSkin.id].GetInt("requirement").Value;
                }

                else
                {
                    requirementLevel = Singleton<MetaData>.Instance.weapons[chosenWeapon.id].GetInt("requirement").Value;
                }

                equipButton.color = equipButtonBlocked;
                equipButtonText.text = ScriptLocalization.Get("levelRequired") + ": " + requirementLevel.ToString();

                break;
        }
    }

    public void Equip()
    {
        // Refuses while the skin data is not loaded, and in the three modes where equipping means
        // nothing.
        if (!chosenSkin.dataLoaded || equipButtonMode == EquipButtonMode.EQUIPPED || equipButtonMode == EquipButtonMode.BLOCKED || equipButtonMode == EquipButtonMode.NOT_UNLOCKED)
        {
            return;
        }
        // An unowned skin, in the purchase or no-weapon mode, opens the purchase question instead.
        if (!chosenSkin.hasSkin)
        {
            OpenSkinPurchase();
            return;
        }
        if (soundEquip != null)
        {
            AudioManager.PlaySFX(soundEquip, 1f);
        }

        // Read before EquipItem so the previously equipped weapon's button can be reset.
        string lastSelected = Singleton<PlayerData>.Instance.equippedWeapon;
        Modals.ShowLoading(string.Empty);
        Singleton<PlayerData>.Instance.EquipItem(chosenWeapon.id, chosenSkin.id, "NULL", "NULL");
        ChangeSelectedButton(chosenWeapon.id, lastSelected);
        SetEquipButton(EquipButtonMode.EQUIPPED);
    }
    void ChangeSelectedButton(string newSelected, string oldSelected)
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            // The old weapon's button is reset only when the selection really changed. The
            // continue keeps that button from also being treated as the new one.
            if (weapons[i].id == oldSelected && newSelected != oldSelected)
            {
                weapons[i].GetComponent<SelectWeaponButton>().LockWeapon(false, false);
                continue;
            }

            if (weapons[i].id == newSelected)
            {
                weapons[i].GetComponent<SelectWeaponButton>().LockWeapon(false, true);
            }
        }
    }

    void OnDestroy()
    {
        // Removes the purchase refresh handler if the menu is destroyed while it is still waiting.
        Singleton<PlayerData>.Instance.OnDataLoaded -= OnSkinEquipped;
    }
    public void OpenSkinPurchase()
    {
        // A first skin stands for buying the weapon, so it shows the "coin" term; other skins show
        // "tape".
        if (firtConfirm)
        {
            tapeOrcoin = ScriptLocalization.Get("coin");
        }
        else
        {
            tapeOrcoin = ScriptLocalization.Get("tape");
        }

        // The shown total is hardPrice + softPrice, e.g. 0 + 500 shows 500; a weapon not owned comes
        // with its first skin at the weapon's prices.
        string message = ScriptLocalization.Get("DoBuy") + " " + ScriptLocalization.Get(chosenWeapon.WeaponName) + " skin \n" + ScriptLocalization.Get(chosenSkin.skinName) + " " + ScriptLocalization.Get("for") + ": " + (chosenWeapon.hasWeapon ? chosenSkin.hardPrice + chosenSkin.softPrice : chosenWeapon.HardPrice + chosenWeapon.SoftPrice) + " " + tapeOrcoin + "?";
        // The question only calls AcceptSkinPurchase on acceptance. Declining does nothing.
        Modals.ShowQuestionPopup(AcceptSkinPurchase, null, message, string.Empty, string.Empty);
    }

    void AcceptSkinPurchase()
    {
        Modals.ShowLoading(string.Empty);
        Debug.Log("Stats: " + chosenSkin.id + " Skin STORE  WEAPONSKIN");
        // The server decides the purchase. The callback runs when the reply arrives, and the
        // loading modal is closed at its end in both cases.
        new LogEventRequest()
            .SetEventKey("PURCHASE_ITEM")
            .SetEventAttribute("META_ID", chosenSkin.id)
            .SetEventAttribute("META_NAME", "WeaponSkins")
            .SetEventAttribute("REASON", "STORE")
            .SetEventAttribute("TYPE", "WEAPONSKIN")
            .Send(response =>
            {
                // Any error is shown as lack of resources, with the option to open the store.
                if (response.HasErrors)
                {
                    Modals.ShowQuestionPopup(OpenStore, null, "Você não tem recursos suficiente.", "Ir para Loja!", "Não Obrigado");

                    if (soundError != null)
                        AudioManager.PlaySFX(soundError, 1f);
                }
                else
                {
                    SetEquipButton(EquipButtonMode.EQUIPPED);
                    if (soundPurchase != null)
                        AudioManager.PlaySFX(soundPurchase, 1f);

                    Dictionary<string, string> eventAttributes = new Dictionary<string, string>();
                    eventAttributes.Add("WEAPON_SKIN", Singleton<MetaData>.Instance.weaponSkin[chosenSkin.id].GetString("skin_name"));
                    Singleton<Analytics>.Instance.RegisterEvent("WEAPON_SKIN_PURCHASE", eventAttributes);

                    // OnSkinEquipped is subscribed before EquipItem so the refresh after the equip
                    // reload is caught; OnSkinEquipped and OnDisable remove it again.
                    Singleton<PlayerData>.Instance.OnDataLoaded += OnSkinEquipped;
                    Singleton<PlayerData>.Instance.EquipItem(chosenWeapon.id, chosenSkin.id, "NULL", "NULL");

                    // Resets the button of every owned weapon.
                    for (int i = 0; i < weapons.Length; i++)
                    {
                        if (weapons[i].hasWeapon)
                        {
                            weapons[i].GetComponent<SelectWeaponButton>().LockWeapon(false, false);
                            continue;
                        }
                    }

                    // A first skin runs the weapon purchase check; any other skin runs the skin
                    // purchase check.
                    if (firtConfirm)
                    {
                        GameServicesCheck.CheckBuyFirtWeapon();
                    }
                    else
                    {
                        GameServicesCheck.CheckBuyFirtWeaponSkin();
                    }

                    Singleton<CurrencyManager>.Instance.UpdateCurrency();
                }

                // Raised after both the error and the success path, so the loading modal never
                // stays open.
                if (Singleton<Modals>.Instance.onLoadEnded != null)
                {
                    Singleton<Modals>.Instance.onLoadEnded();
                }
            });
    }
    void OpenStore()
    {
        FindObjectOfType<MainMenuControl>().OpenMenu("LojaMenu");
    }
    void OnSkinEquipped()
    {
        // Removes itself first, so it handles only the one data reload that follows a purchase.
        Singleton<PlayerData>.Instance.OnDataLoaded -= OnSkinEquipped;
        chosenSkin.Refresh();
        chosenWeapon.RefreshData();
        SelectWeapon(chosenWeapon);
        ChangeSkin(chosenSkin);
        ChangeSelectedButton(chosenWeapon.id, lastSkinID);
        if (Singleton<Modals>.Instance.onLoadEnded != null)
        {
            Singleton<Modals>.Instance.onLoadEnded();
        }
    }

    /// <summary>
    /// Per button: the equipped skin, an owned skin and an unowned skin each get their own
    /// EquipButton flags.
    /// </summary>
    public void CheckEquippedSkinFeedback()
    {
        for (int i = 0; i < weaponSkinButtons.Length; i++)
        {
            if (weaponSkinButtons[i].id == Singleton<PlayerData>.Instance.equippedWeaponSkin)
            {
                weaponSkinButtons[i].GetComponent<SelectSkinWeapon>().EquipButton(true, true);
            }
            else if (weaponSkinButtons[i].hasSkin == true)
            {
                weaponSkinButtons[i].GetComponent<SelectSkinWeapon>().EquipButton(false, false);
            }
            else
            {
                weaponSkinButtons[i].GetComponent<SelectSkinWeapon>().EquipButton(false, true);
            }
        }
    }

    public void CheckClickedFeedback(string m_id)
    {
    }
}
