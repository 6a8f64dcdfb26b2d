/*
 * Runs the hero and skin selection menu. Picking a hero fills the skin buttons, and picking a skin
 * builds a preview model and sets the equip button's mode. Pressing that button either equips an
 * owned skin or opens a purchase prompt. chosenChar, chosenSkin, lastSkinID, firtConfirm and
 * equipButtonMode carry state between these steps, so SelectChar must run before SelectSkin and
 * SelectSkin before Equip. A successful purchase equips the skin, then waits for
 * PlayerData.OnDataLoaded to refresh the hero, skin and hero buttons.
 */
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

public class CharMenu : MonoBehaviour
{
    /// <summary>
    /// Equip does nothing in ALREADY_EQUIPPED, BLOCKED and NOT_UNLOCKED; in PURCHASE, EQUIP and
    /// LOADING it buys or equips depending on whether the skin is owned.
    /// </summary>
    public enum ButtonMode
    {
        PURCHASE,
        EQUIP,
        LOADING,
        ALREADY_EQUIPPED,
        NOT_UNLOCKED,
        BLOCKED,
    }

    [Header("Text Info Hero")]
    public Text textHealth;
    public Text textSpeed;
    public Image maxHP;
    public Image speed;
    public Text charName;

    public Image equipButton;
    public Text equipButtonText;
    public ButtonMode equipButtonMode;

    /// <summary>
    /// Set by SelectChar and cleared on each enable; SelectSkin, Equip and the purchase path all
    /// read its id, name and prices.
    /// </summary>
    private CharData chosenChar;
    public CharSkinData chosenSkin;

    public CharSkinData[] charSkinsButtons;
    public CharData[] chars;

    public SkinnedMeshRenderer meshRenderer;
    public Transform characterParent;
    /// <summary>
    /// Preview model currently under characterParent; SelectSkin destroys it before building the
    /// next one.
    /// </summary>
    private GameObject _body;

    public Color equipButtonBuy;
    public Color equipButtonNoChar;
    public Color equipButtonEquip;
    public Color equipButtonAlreadyEquipped;
    public Color equipButtonBlocked;

    public GameObject renderHERO;
    public IconChanger iconManager;

    public AudioClip soundPurchase;
    public AudioClip soundEquip;
    public AudioClip soundError;

    private string tapeOrcoin;
    /// <summary>
    /// Id of the skin shown last; SelectSkin skips a repeat of it, and OnDisable clears it so
    /// reopening the menu rebuilds the preview.
    /// </summary>
    private string lastSkinID;

    /// <summary>
    /// Copied from SelectSkin's firstSkin argument; picks the currency word in the prompt and which
    /// game-services check runs after a purchase.
    /// </summary>
    private bool firtConfirm;

    GameObject body;
    /// <summary>
    /// Hero equipped before the last purchase, kept so OnSkinEquipped can pass it to
    /// ChangeSelectedButton.
    /// </summary>
    string oldHeroId;

    private void OnEnable()
    {
        // Clearing both makes SelectChar treat the equipped hero as a new choice, so its skin
        // buttons reload each time the menu opens.
        chosenChar = null;
        chosenSkin = null;

        Singleton<PlayerData>.Instance.OnDataLoaded += CheckEquippedSkinFeedback;
        StartRefreshSelect();
    }

    private void OnDestroy()
    {
        Singleton<PlayerData>.Instance.OnDataLoaded -= OnSkinEquipped;
    }

    private void StartRefreshSelect()
    {
        // Every hero is refreshed, but only the equipped one is selected. That happens at once if
        // its load got through during Refresh, otherwise through onDataLoaded once the ownership
        // reply arrives.
        for (int i = 0; i < chars.Length; i++)
        {
            chars[i].Refresh();

            if (chars[i].id == Singleton<PlayerData>.Instance.equippedHero)
            {
                if(!chars[i].dataLoaded)
                    chars[i].onDataLoaded += SelectChar;
                else
                    SelectChar(chars[i]);

                Debug.Log("SELECTING: " + chars[i].heroName);
            }
        }
    }

    private void OnDisable()
    {
        Singleton<PlayerData>.Instance.OnDataLoaded -= CheckEquippedSkinFeedback;
        Singleton<PlayerData>.Instance.OnDataLoaded -= OnSkinEquipped;
        renderHERO.SetActive(false);
        lastSkinID = null;
    }

    public void SelectSkin(CharSkinData skinData, bool firstSkin)
    {
        // Picking the same skin again is ignored so the preview is not rebuilt.
        if (this.lastSkinID == skinData.id)
            return;

        StartCoroutine(IEOpenRender());
        this.chosenSkin = skinData;
        lastSkinID = skinData.id;
        this.firtConfirm = firstSkin;
        Debug.Log("Changing ID: " + this.chosenChar.id + " " + skinData.id);
        GameObject.Destroy(_body);

        // The base model is loaded from Resources by the hero's name and the skin prefab from
        // heroName/skinName; the skin's mesh, materials and animator controller are then copied
        // onto the base body.
        body = (GameObject)GameObject.Instantiate(Resources.Load(this.chosenChar.heroName, typeof(GameObject)));
        GameObject skin = Resources.Load(this.chosenChar.heroName + "/" + this.chosenSkin.skinName) as GameObject;
        body.SetActive(true);

        _body = body;
        Debug.Log("URL: " + this.chosenChar.heroName + "/" + this.chosenSkin.skinName);

        body.transform.SetParent(characterParent);

        // The preview is scaled by 200 and placed at the parent's origin with no rotation, and the
        // parent itself is set to a -180 degree Y rotation.
        body.transform.localScale = new Vector3(200, 200, 200);
        body.transform.localPosition = Vector3.zero;

        body.transform.localRotation = Quaternion.identity;

        body.transform.parent.rotation = Quaternion.Euler(0, -180, 0);


        SkinnedMeshRenderer skinMesh = skin.GetComponent<CharCustomization>().skinnedMesh;
        SkinnedMeshRenderer bodyMesh = body.GetComponent<CharCustomization>().skinnedMesh;

        bodyMesh.sharedMesh = skinMesh.sharedMesh;
        bodyMesh.sharedMaterials = skinMesh.sharedMaterials;

        body.GetComponent<Animator>().runtimeAnimatorController = skin.GetComponent<Animator>().runtimeAnimatorController;

        // The checks run in order and the first match wins. A requirement above the account level
        // shows NOT_UNLOCKED: requirement 10 at level 7 shows the level text. Next come an
        // equipped skin, then an owned one. For an unowned hero only the first skin is buyable, at
        // the hero's prices, and the rest are BLOCKED; an owned hero sells each skin at its own
        // prices.
        if (Singleton<MetaData>.Instance.heroesSkin[skinData.id].BaseData.ContainsKey("requirement") && (int)Singleton<MetaData>.Instance.heroesSkin[skinData.id].BaseData["requirement"] > Singleton<AccountData>.Instance.level)
        {
            SetEquipButton(ButtonMode.NOT_UNLOCKED);
            return;

        }
        else if (Singleton<PlayerData>.Instance.equippedHeroSkin == skinData.id)
        {
            SetEquipButton(ButtonMode.ALREADY_EQUIPPED);
        }
        else if (skinData.hasSkin)
        {
            SetEquipButton(ButtonMode.EQUIP);
        }
        else if (!this.chosenChar.hasChar)
        {
            if (firstSkin)
                SetEquipButton(ButtonMode.PURCHASE, this.chosenChar.hardPrice, this.chosenChar.softPrice);
            else
                SetEquipButton(ButtonMode.BLOCKED);
        }
        else if (this.chosenChar.hasChar)
        {
            SetEquipButton(ButtonMode.PURCHASE, skinData.hardPrice, skinData.softPrice);
        }
    }

    IEnumerator IEOpenRender()
    {
        // Hides the render, spawns the pooled respawn effect at its position and shows the render
        // again after one second of scaled time.
        renderHERO.SetActive(false);
        Ez.Pooly.Pooly.Spawn("FX_revive_respawnUI", renderHERO.transform.position, Quaternion.identity);
        yield return new WaitForSeconds(1f);
        renderHERO.SetActive(true);
    }

    public void SelectChar(CharData character)
    {
        // Stats, name and the render effect update even when the same hero is picked again; only
        // the skin reload is skipped.
        UpdateTextStats(character);
        charName.text = character.heroName;

        StartCoroutine(IEOpenRender());

        if (character == chosenChar)
            return;


        // Each skin button takes the hero's skin at the same index, so the hero needs at least as
        // many skins as there are buttons.
        for (int i = 0; i < charSkinsButtons.Length; i++)
        {
            charSkinsButtons[i].dataLoaded = false;
            charSkinsButtons[i].LoadData(character.skins[i]);
        }
        chosenChar = character;

        // If none of this hero's skins is the equipped one, the first skin button is flagged
        // defaultToEquip.
        bool isUnnequipped = true;

        for (int i = 0; i < character.skins.Count; i++)
        {
            if (character.skins[i] == Singleton<PlayerData>.Instance.equippedHeroSkin)
                isUnnequipped = false;
        }

        if (isUnnequipped)
        {
            charSkinsButtons[0].gameObject.GetComponent<SelectSkinCharacter>().defaultToEquip = true;
        }
    }

    public void SetEquipButton(ButtonMode mode, int hardPrice = 0, int softPrice = 0)
    {
        // Stored first so Equip can check it; the button and its text are shown in every mode.
        equipButtonMode = mode;

        equipButton.gameObject.SetActive(true);
        equipButtonText.gameObject.SetActive(true);

        switch (mode)
        {
            case ButtonMode.EQUIP:
                equipButton.color = equipButtonEquip;
                equipButtonText.text = ScriptLocalization.Get("Equip");
                break;

            case ButtonMode.LOADING:
                equipButton.color = equipButtonNoChar;
                equipButtonText.text = ScriptLocalization.Get("Loading");
                break;

            case ButtonMode.PURCHASE:
                equipButton.color = equipButtonBuy;
                equipButtonText.text = ScriptLocalization.Get("Buy");
                break;

            case ButtonMode.ALREADY_EQUIPPED:
                equipButton.color = equipButtonAlreadyEquipped;
                equipButtonText.text = ScriptLocalization.Get("Equipped");
                break;

            case ButtonMode.BLOCKED:
                equipButton.color = equipButtonBlocked;
                equipButtonText.text = ScriptLocalization.Get("Blocked");
                break;

            case ButtonMode.NOT_UNLOCKED:
                // Reads the requirement of chosenSkin, so chosenSkin must already be set, as
                // SelectSkin does before choosing this mode.
                int level = (int)Singleton<MetaData>.Instance.heroesSkin[chosenSkin.id].BaseData["requirement"];
                equipButton.color = equipButtonBlocked;
                equipButtonText.text = ScriptLocalization.Get("levelRequired") + ": " + level.ToString();
                break;
        }
    }

    public void Equip()
    {
        // Nothing happens until the chosen skin's data has loaded, or when the mode forbids it; an
        // unowned skin goes to the purchase prompt and an owned one is equipped directly.
        if (!this.chosenSkin.dataLoaded
            || equipButtonMode == ButtonMode.ALREADY_EQUIPPED
            || equipButtonMode == ButtonMode.BLOCKED
            || equipButtonMode== ButtonMode.NOT_UNLOCKED)
        {
            return;
        }


        if (!this.chosenSkin.hasSkin)
        {
            if (soundPurchase != null)
                AudioManager.PlaySFX(soundPurchase, 1);
            OpenSkinPurchase();
        }
        else
        {
            if (soundEquip != null)
                AudioManager.PlaySFX(soundEquip, 1);

            // Read before EquipItem changes it, so ChangeSelectedButton receives both the old and
            // the new hero id.
            string oldId = Singleton<PlayerData>.Instance.equippedHero;

            Modals.ShowLoading(string.Empty);
            Singleton<PlayerData>.Instance.EquipItem("NULL", "NULL", chosenChar.id, chosenSkin.id);
            ChangeSelectedButton(chosenChar.id, oldId);
            SetEquipButton(ButtonMode.ALREADY_EQUIPPED);
        }
    }

    private void ChangeSelectedButton(string newSelected, string oldSelected)
    {
        // The old hero's button gets LockChar(false, false) and the new one LockChar(false, true);
        // when both ids match, only the second call is made.
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i].id == oldSelected && newSelected != oldSelected)
            {
                chars[i].GetComponent<SelectCharacterButtom>().LockChar(false, false);
            }
            else if (chars[i].id == newSelected)
            {
                chars[i].GetComponent<SelectCharacterButtom>().LockChar( false, true);
            }
        }
    }

    public void OpenSkinPurchase()
    {
        if (firtConfirm)
            tapeOrcoin = ScriptLocalization.Get("coin");
        else
            tapeOrcoin = ScriptLocalization.Get("tape");

        // Shows hardPrice + softPrice as one sum, e.g. 0 hard and 500 soft reads "500"; a hero not
        // owned comes with its first skin at the hero's prices.
        string bodyText = ScriptLocalization.Get("DoBuy") + " " + chosenChar.heroName + " skin \n" + ScriptLocalization.Get(chosenSkin.skinName) + " " + ScriptLocalization.Get("for") + ": " + (chosenChar.hasChar ? chosenSkin.hardPrice + chosenSkin.softPrice : chosenChar.hardPrice + chosenChar.softPrice) + " " + tapeOrcoin + "?";

        // The purchase request is sent only from the accept callback.
        Modals.ShowQuestionPopup(() => { AcceptSkinPurchase(); }, null, bodyText, string.Empty, string.Empty);

        StartCoroutine(IEOpenRender());
    }

    private void AcceptSkinPurchase()
    {
        Debug.Log("Chosen Skin ID " + this.chosenSkin.id);

        Modals.ShowLoading(string.Empty);

        Debug.Log("Stats: " + this.chosenSkin.id + " Skin STORE  WEAPONSKIN");


        // Buys the skin through a GameSparks PURCHASE_ITEM event. Any error in the reply is shown
        // as a lack of resources with an offer to open the store, and onLoadEnded is called to end
        // the loading state.
        new LogEventRequest()
            .SetEventKey("PURCHASE_ITEM")
            .SetEventAttribute("META_ID", this.chosenSkin.id)
            .SetEventAttribute("META_NAME", "HeroSkins")
            .SetEventAttribute("REASON", "STORE")
            .SetEventAttribute("TYPE", "HEROSKIN")
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    Modals.ShowQuestionPopup(() => { OpenStore(); }, null, "Você não tem recursos suficiente.", "Ir para Loja!", "Não Obrigado");

                    if (Singleton<Modals>.Instance.onLoadEnded != null)
                        Singleton<Modals>.Instance.onLoadEnded();
                }
                else
                {

                    // Subscribed before EquipItem so the refresh runs when player data reloads
                    // after equipping; OnSkinEquipped and OnDisable remove it again.
                    Singleton<PlayerData>.Instance.OnDataLoaded += OnSkinEquipped;
                    oldHeroId = Singleton<PlayerData>.Instance.equippedHero;
                    Singleton<PlayerData>.Instance.EquipItem("NULL", "NULL", chosenChar.id, chosenSkin.id);
                    Singleton<CurrencyManager>.Instance.UpdateCurrency();

                    // Analytics record the purchased skin by its skin_name from MetaData rather
                    // than by its id.
                    var heroSkinEventData = new Dictionary<string, string>()
                    {
                        {"HERO_SKIN", Singleton<MetaData>.Instance.heroesSkin[chosenSkin.id].GetString("skin_name")},
                    };

                    Singleton<Analytics>.Instance.RegisterEvent("HERO_SKIN_PURCHASE", heroSkinEventData);

                    // Which check runs depends only on firtConfirm, the firstSkin flag of the last
                    // SelectSkin call.
                    if (firtConfirm)
                        GameServicesCheck.CheckBuyFirtHero();
                    else
                        GameServicesCheck.CheckBuyFirtHeroSkin();
                    SetEquipButton(ButtonMode.ALREADY_EQUIPPED);
                }
            });
    }

    private void OpenStore()
    {
        FindObjectOfType<MainMenuControl>().OpenMenu("LojaMenu");
    }

    private void OnSkinEquipped()
    {
        // Unsubscribing first makes this run once per purchase. The two refreshes send new
        // inventory requests. SelectChar with the unchanged hero only updates stats, name and
        // render, and then the hero buttons are updated and loading ends.
        Singleton<PlayerData>.Instance.OnDataLoaded -= OnSkinEquipped;
        chosenSkin.Refresh();
        chosenChar.Refresh();

        SelectChar(chosenChar);
        SelectSkin(chosenSkin, false);
        ChangeSelectedButton(chosenChar.id, oldHeroId);

        if (Singleton<Modals>.Instance.onLoadEnded != null)
            Singleton<Modals>.Instance.onLoadEnded();

    }

    public void CheckEquippedSkinFeedback()
    {
    }

    /// <summary>
    /// Health and speed are shown as plain numbers, and the icon is chosen by hero id.
    /// </summary>
    private void UpdateTextStats(CharData character)
    {
        textHealth.text = character.maxHP.ToString();
        textSpeed.text = character.speed.ToString();

        iconManager.SetIcon(character.id);
    }
}
