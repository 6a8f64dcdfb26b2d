/*
 * Drives one weapon skin button in the weapon menu. When its WeaponSkinData loads, DataLoaded
 * picks the price and currency, reads the level requirement and compares it with the account
 * level. It then fills the button through SetButton. If the skin is equipped or marked as the
 * default, it previews it through WeaponMenu. EquipButton tints the selection image for the
 * equipped, locked or unlocked state.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SelectSkinWeapon : MonoBehaviour {

    CurrencyType currencyType;
    public string skinID;
    public string weaponID;
    public MeshRenderer mesh;
    public MeshFilter meshFilter;
    public string weaponName;

    public Image buttonBG;    
    public WeaponMenu weaponMenu;
    WeaponSkinData data;    

    public bool defaultToEquip;
    public Image buttonSelection;
    public Color chosenColor;
    public Color unlockedColor;
    public Color lockedColor;

    public Text buttonText;
    public Text priceText;
    public Text starText;
    public GameObject pricePanel;

    public bool isUnlocked;
    public bool hasSkin;
    public bool first;

    public GameObject cartridgeSprite;
    public GameObject coinSprite;

    public int requirementLevel;

    int lvl;

	// Use this for initialization
	private void Start () {
        GetComponent<WeaponSkinData>().onDataLoaded += DataLoaded;        
    }

    private void OnDestroy() {
        // Removes the same handler that Start added, so a destroyed button is no longer called on
        // later loads.
        GetComponent<WeaponSkinData>().onDataLoaded -= DataLoaded;
    }

    public void SetButton(string buttonName, string _skinID, string _weaponID, CurrencyType currency, int price)
    {        
        skinID = _skinID;        
        weaponID = _weaponID;
        priceText.gameObject.SetActive(true);
        pricePanel.SetActive(true);

        // Only ownership decides the price display here: an owned skin hides the panel, and
        // otherwise the price shows with the cartridge or coin icon. isUnlocked is not consulted.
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

        // The displayed level is the skin's own requirement. The button flagged first instead
        // shows the base weapon's requirement, looked up by weaponID.
        if (!first)
            lvl = Singleton<MetaData>.Instance.weaponSkin[_skinID].GetInt("requirement").Value;
        else
            lvl = Singleton<MetaData>.Instance.weapons[weaponID].GetInt("requirement").Value;

        buttonText.text = ScriptLocalization.Get(buttonName, true, 0, true, false, null, null);
        starText.text = lvl.ToString();
    }

    public void ChangeSkin()
    {        
        // Order matters to WeaponMenu: the skin is applied first, then the clicked highlight for
        // this id, then the equipped marker.
        weaponMenu.ChangeSkin(data);        
        weaponMenu.CheckClickedFeedback(data.id);
        weaponMenu.CheckEquippedSkinFeedback();        
    }

    void DataLoaded(WeaponSkinData _data) {

        data = _data;

        int price = 0;

        // A positive hardPrice selects cartridges; otherwise softPrice in coins is used, so a
        // hardPrice of 0 with softPrice 300 sells for 300 coins.
        if (data.hardPrice > 0) {
            currencyType = CurrencyType.CARTRIDGE;
            price = data.hardPrice;
        } else {
            currencyType = CurrencyType.COIN;
            price = data.softPrice;
        }

        hasSkin = _data.hasSkin;

        GetComponent<IconChanger>().SetIcon(_data.id);

        if (Singleton<MetaData>.Instance.weaponSkin[_data.id].BaseData.ContainsKey("requirement")) {
            requirementLevel = (int) Singleton<MetaData>.Instance.weaponSkin[_data.id].BaseData["requirement"];
        }

        isUnlocked = requirementLevel <= Singleton<AccountData>.Instance.level;

        // Texts are filled before any preview. As with the default flag, defaultToEquip is cleared
        // once it has fired.
        SetButton(data.skinName, data.id, data.weaponID, currencyType, price);        
        if (Singleton<PlayerData>.Instance.equippedWeaponSkin == _data.id) {
            ChangeSkin();
            defaultToEquip = false;
        } else if (defaultToEquip) {
                ChangeSkin();
                defaultToEquip = false;
        }

    }

    public void EquipButton(bool isEquiped, bool isLocked) {

        // Equipped takes precedence over locked, and locked over unlocked.
        if (isEquiped)
        {
            buttonSelection.color = chosenColor;
        } else if (isLocked)
        {
            buttonSelection.color = lockedColor;
        } else
        {
            buttonSelection.color = unlockedColor;
        }
    }
}
