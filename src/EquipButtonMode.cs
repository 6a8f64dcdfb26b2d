/// <summary>
/// States of the weapon menu's equip button, each with its own colour and label.
/// </summary>
public enum EquipButtonMode
{
    EQUIP,
    EQUIPPED,
    PURCHASE,
    NOWEAPON,
    BLOCKED,
    NOT_UNLOCKED
}
