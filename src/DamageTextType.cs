/// <summary>
/// Kind of number DamageTextManager shows; the order matches its textColors (normal, critical,
/// healing).
/// </summary>
public enum DamageTextType
{
    NORMAL,
    CRITICAL,
    HEALING
}
