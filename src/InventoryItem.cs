/*
 * Displays one weapon slot: name, damage and an icon loaded from Resources by weapon id, with the
 * first rarity color as the default tint. While enabled it listens to its WeaponData's load event,
 * so the slot fills in when the data arrives. A button press passes the shown weapon to
 * buttonPressed unless the slot is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour {

    public Text weaponName;
    public Text weaponPower;
    public GameObject[] plus;
    public Color[] rarityColors;
    public WeaponData data;
    public Image rarityImage;
    public Image weaponImage;
    public System.Action<WeaponData> buttonPressed;

    /// <summary>
    /// Starts true, so presses are ignored until SetupIcon fills the slot; EmptyIcon sets it back.
    /// </summary>
    private bool disabled = true;

    private void Awake()
    {
        weaponName.gameObject.SetActive(false);
        weaponPower.gameObject.SetActive(false);
        rarityImage.color = rarityColors[0];

        for (int i = 0; i < plus.Length; i++)
        {
            plus[i].SetActive(false);
        }

        if (data.dataLoaded)
            SetupIcon(data);
    }

    private void OnEnable()
    {
        // Draws whatever data holds now, even before it has loaded, then redraws on each later
        // load.
        SetupIcon(data);
        data.onDataLoaded += SetupIcon;
    }

    private void OnDisable()
    {
        data.onDataLoaded -= SetupIcon;
    }

    public void EmptyIcon()
    {
        data.ClearData();
        weaponImage.sprite = Resources.Load<Sprite>("Weapon_Icons/weaponEmpty");
        rarityImage.color = rarityColors[0];
        weaponName.gameObject.SetActive(false);
        weaponPower.gameObject.SetActive(false);

        for (int i = 0; i < plus.Length; i++)
        {
            plus[i].SetActive(false);
        }

        disabled = true;
    }

    public void SetupIcon(WeaponData _data)
    {
        data = _data;
        weaponName.gameObject.SetActive(true);
        weaponPower.gameObject.SetActive(true);

        weaponName.text = data.WeaponName;
        weaponPower.text = data.Damage.ToString();
        // Icons are found by the prefix plus the id, e.g. id 3 loads Weapon_Icons/weapon3.
        weaponImage.sprite = Resources.Load<Sprite>("Weapon_Icons/weapon" + data.id);

        disabled = false;
    }

    public void SetupWeapon(WeaponData weaponData)
    {
        data = weaponData;
        SetupIcon(data);
    }

    public void ButtonPressed()
    {
        if (disabled)
            return;

        if (buttonPressed != null)
            buttonPressed(data);
    }
}
