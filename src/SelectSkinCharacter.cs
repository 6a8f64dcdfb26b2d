/*
 * Drives one hero skin button in the character menu. When its CharSkinData loads, DataLoaded picks
 * the price and currency and reads the level requirement from MetaData. It then decides whether
 * the account level unlocks the skin. If the skin is equipped or marked as the default, it
 * previews it through CharMenu. Finally it fills the button's name, price and level texts through
 * SetButton.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using Boomlagoon.JSON;

public class SelectSkinCharacter : MonoBehaviour {

    public string skinID;
    public string weaponID;
    public string skinName;

    public Image buttonBG;
    public Text buttonText;
    public Text priceText;
    public Text textLvl;
    public CharMenu charMenu;
    CharSkinData data;
    public bool defaultToEquip;
    public Image buttonSelection;

    public GameObject coinSprite;
    public GameObject cartridgeSprite;
    public GameObject pricePanel;

    public int requirementLevel;

    public bool isUnlocked;
    public bool hasSkin;

    public bool firstSkin;

    private void Start() {
        // DataLoaded runs only for loads raised after this subscription; this class never
        // unsubscribes it.
        GetComponent<CharSkinData>().onDataLoaded += DataLoaded;        
    }

	public void SetButton(string buttonName, string _skinID, string _weaponID, CurrencyType currency, int price) {
        skinID = _skinID;
        weaponID = _weaponID;
        priceText.gameObject.SetActive(true);
        pricePanel.SetActive(true);

        Debug.Log("SETTING BUTTON : " + buttonName + " " + _skinID + " " + price);

        buttonText.text = ScriptLocalization.Get(buttonName, true, 0, true, false, null, null);

        // Three display states. Unlocked and owned hides the price panel. Unlocked but not owned
        // shows the price with a coin or cartridge icon. Locked shows the cartridge icon and
        // leaves the previous priceText untouched.
        if (isUnlocked) {
            if (hasSkin) {
                pricePanel.SetActive(false);
            } else {
                priceText.text = price.ToString();
                if (currency == CurrencyType.CARTRIDGE) {
                    cartridgeSprite.SetActive(true);
                    coinSprite.SetActive(false);
                } else {
                    cartridgeSprite.SetActive(false);
                    coinSprite.SetActive(true);
                }
            }
        } else {
            cartridgeSprite.SetActive(true);
            coinSprite.SetActive(false);
        }

        
    }

    public void ChangeSkin() {
        charMenu.SelectSkin(data, firstSkin);
        charMenu.CheckEquippedSkinFeedback();
    }

    void DataLoaded(CharSkinData _data) {

        Debug.Log("LOADED: " + _data.id);
        data = _data;

        int price = 0;
        CurrencyType type = CurrencyType.COIN;

        // A positive hardPrice wins: a skin with hardPrice 50 and softPrice 1000 costs 50
        // cartridges. softPrice in coins applies only when hardPrice is zero or less.
        if (data.hardPrice > 0) {
            type = CurrencyType.CARTRIDGE;
            price = data.hardPrice;
        } else {
            type = CurrencyType.COIN;
            price = data.softPrice;
        }

        hasSkin = _data.hasSkin;

        GetComponent<IconChanger>().SetIcon(_data.id);

        // When the requirement key is absent, requirementLevel keeps its inspector or previous
        // value.
        if (Singleton<MetaData>.Instance.heroesSkin[_data.id].BaseData.ContainsKey("requirement")) {
            requirementLevel = (int) Singleton<MetaData>.Instance.heroesSkin[_data.id].BaseData["requirement"];
        }

        // Must be set before SetButton, which branches on it. For example, requirement 5 with
        // account level 4 stays locked, while level 5 unlocks.
        isUnlocked = requirementLevel <= Singleton<AccountData>.Instance.level;

        // The equipped skin is always previewed. defaultToEquip is cleared after it fires, so a
        // later load does not preview the default skin again.
        if (Singleton<PlayerData>.Instance.equippedHeroSkin == _data.id) {
            ChangeSkin();
            defaultToEquip = false;
        } else if (defaultToEquip) {
                ChangeSkin();
                defaultToEquip = false;
        }

        SetButton(data.skinName, data.id, data.heroID, type, price);

        textLvl.text = requirementLevel.ToString();
    }

    public void SelectedButton(bool isEnabled) {
        if (isEnabled) {
            buttonBG.color = Color.gray;
        } else {
            buttonBG.color = Color.black;
        }
    }
}
