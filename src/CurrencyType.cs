/// <summary>
/// Currencies in the order of their server ids: the id sent to the backend is (int)type + 1.
/// </summary>
public enum CurrencyType
{
    COIN,
    CARTRIDGE,
    SODA,
    FAME
}
