/*
 * Colours a weapon selection button and shows its level requirement once WeaponData loads. The
 * equipped weapon uses chosenColor. Otherwise an unowned weapon uses lockedColor and an owned one
 * unlockedColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectWeaponButton : MonoBehaviour {

    WeaponData weaponData;

    public Image buttonBG;
    public bool hasWeapon;
    public Color lockedColor;
    public Color unlockedColor;
    public Color chosenColor;

    public string ID;

    public Text textLvl;

    int lvl;

	void Start () {
        weaponData = GetComponent<WeaponData>();
        weaponData.onDataLoaded += WeaponLoaded;
    }

    public void WeaponLoaded(WeaponData _data)
    {
        // The handler removes itself, so only the first load after Start is handled.
        weaponData.onDataLoaded -= WeaponLoaded;

        if (_data.id == Singleton<PlayerData>.Instance.equippedWeapon)
            LockWeapon(false, true);
        else
            LockWeapon(!_data.hasWeapon, false);

        // The requirement is looked up by the inspector ID field, not by the loaded data's id, so
        // the two must refer to the same weapon.
        lvl = Singleton<MetaData>.Instance.weapons[ID].GetInt("requirement").Value;
        textLvl.text = lvl.ToString();
    }

    public void LockWeapon(bool isLocked, bool isEquipped)
    {        
        if (isEquipped)
        {
            buttonBG.color = chosenColor;
            return;
        }      

        if (isLocked)
        {
            buttonBG.color = lockedColor;
        } else if (!isLocked)
        {
            buttonBG.color = unlockedColor;
        }
    }
}
