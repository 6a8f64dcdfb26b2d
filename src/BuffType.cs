/// <summary>
/// Kind of effect a Buff has, one per Buff subclass.
/// </summary>
public enum BuffType
{
    CHANGE_WEAPON_STATS,
    CHAR_STATS,
    REGENERATION,
    STEALTH,
    CREATE_OBJECT
}
