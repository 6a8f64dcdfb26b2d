/// <summary>
/// Where a data component takes the item to load from: the player's equipped item, nothing (a
/// script sets it), or its own id from the metadata.
/// </summary>
public enum WeaponLoadType
{
    EQUIPPED,
    SCRIPT,
    METADATA
}
