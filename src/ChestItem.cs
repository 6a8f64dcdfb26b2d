/*
 * Fills one reward card in the chest screen. The three currency methods write the same label into
 * every name text and the same sprite into every image. They then set the amount text and the
 * currency the CurrencyLabel shows: Gold maps to COIN, Diamond to CARTRIDGE and Fuel to SODA.
 * ShowWeapon instead writes specific name slots and hands the weapon to the child InventoryItem
 * found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestItem : MonoBehaviour
{
    public Text amountText;
    public Image[] images;
    public Text[] names;
    public CurrencyLabel currencyLabel;
    public Color[] rarityColors;

    public InventoryItem weaponInventoryIcon;

    void Awake()
    {
        // Searches this object and its children, so the card prefab needs an InventoryItem
        // somewhere below it for ShowWeapon.
        weaponInventoryIcon = GetComponentInChildren<InventoryItem>();
    }

    public void ShowGold(int amount, Sprite sprite)
    {
        foreach (Text name in names)
            name.text = "Gold";

        foreach (Image image in images)
            image.sprite = sprite;

        amountText.text = amount.ToString();
        currencyLabel.currency = CurrencyType.COIN;
    }

    public void ShowDiamond(int amount, Sprite sprite)
    {
        foreach (Text name in names)
            name.text = "Diamond";

        foreach (Image image in images)
            image.sprite = sprite;

        amountText.text = amount.ToString();
        currencyLabel.currency = CurrencyType.CARTRIDGE;
    }

    public void ShowFuel(int amount, Sprite sprite)
    {
        foreach (Text name in names)
            name.text = "Fuel";

        foreach (Image image in images)
            image.sprite = sprite;

        amountText.text = amount.ToString();
        currencyLabel.currency = CurrencyType.SODA;
    }

    public void ShowWeapon(WeaponData weapon, Sprite sprite)
    {
        // names must hold at least six entries. Index 0 takes the weapon name and 4 and 5 take the
        // stat lines, while the other entries keep whatever text they had.
        names[0].text = weapon.WeaponName;
        names[4].text = "MAGAZINE SIZE: " + weapon.MagSize.ToString();
        names[5].text = "RATE OF FIRE: " + weapon.RateOfFire.ToString();
        weaponInventoryIcon.SetupWeapon(weapon);

    }
}
