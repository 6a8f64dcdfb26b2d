/*
 * Caches the player's four currency balances from the GameSparks account details and notifies
 * listeners through onCurrencyUpdated after each successful fetch. Grants and spends are sent as
 * server events keyed by a numeric currency id. On success they report coin and cartridge amounts
 * to Play Games events and fetch the balances again. The balances are read-only from outside, so
 * they change only through UpdateCurrency.
 */
using GameSparks.Api.Requests;
using UnityEngine;


/// <summary>
/// 
/// OPTIONAL: If you don't want to
/// load data during runtime and check
/// player currency
/// 
/// CurrencyManager allows loading
/// Currency & Inventory data in game that
/// can be accessed real time, update
/// and afterwards use Get Methods to
/// store data to a local variable that can be
/// accessed easily.
/// 
/// </summary>
public class CurrencyManager : Singleton<CurrencyManager>
{
    private int m_coin;
    private int m_cartridge;
    private int m_soda;
    private int m_fame;

    public int Coin { get { return m_coin; } }
    public int Cartridge { get { return m_cartridge; } }
    public int Soda { get { return m_soda; } }
    public int Fame { get { return m_fame; } }
    public System.Action onCurrencyUpdated;

    public void UpdateCurrency()
    {
        new AccountDetailsRequest().Send((response) =>
        {
            if (!response.HasErrors)
            {
                // Balances arrive as longs and are cast to int. A missing currency key makes Value
                // throw inside the callback, before listeners are notified.
                m_coin = (int)response.Currencies.GetLong("COIN").Value;
                m_cartridge = (int)response.Currencies.GetLong("CARTRIDGE").Value;
                m_soda = (int)response.Currencies.GetLong("SODA").Value;
                m_fame = (int)response.Currencies.GetLong("FAME").Value;

                // Also refreshes the account level, keeping the previous level when the response
                // has none.
                AccountData.Instance.level = response.ScriptData.GetInt("level") ?? AccountData.Instance.level;

                if(onCurrencyUpdated != null)
                    onCurrencyUpdated();
            }
            else
                Debug.Log("Error Retrieving Account Details...");
        });
    }

    public void GrantCurrency(int amount, CurrencyType currencyType)
    {
        // The server id is the enum's underlying value plus one, e.g. an underlying value of 0 is
        // sent as ID 1.
        int currencyID = ((int)currencyType) + 1;

        Debug.Log("Granting " + amount);
        new LogEventRequest().SetEventKey("GRANT_CURRENCY")
            .SetEventAttribute("ID", currencyID)
            .SetEventAttribute("AMOUNT", amount)
            .SetEventAttribute("REASON", "Granting")
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    Debug.Log("ID:  " + currencyID + " granted");

                    if(currencyType == CurrencyType.COIN)
                    {
                        // Play Games events take an unsigned count, so the amount is cast to uint.
                        GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent("YOUR_PLAY_GAMES_EVENT_ID_COIN_EARNED", (uint)amount);
                    }
                    else if (currencyType == CurrencyType.CARTRIDGE)
                    {
                        GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent("YOUR_PLAY_GAMES_EVENT_ID_CARTRIDGE_EARNED", (uint)amount);
                    }
                    
                    UpdateCurrency();
                }
                else
                    Debug.Log("Error saving grant gold");
            });

        // This fetch is sent right away without waiting for the grant, so it can return the old
        // balance. The fetch in the success callback brings the updated one.
        UpdateCurrency();
    }

    public void ConsumeCurrency(int amount, CurrencyType currencyType)
    {
        int currencyID = ((int)currencyType) + 1;
        new LogEventRequest().SetEventKey("CONSUME_CURRENCY")
            .SetEventAttribute("ID", currencyID)
            .SetEventAttribute("AMOUNT", amount)
            .Send((response) =>
            {
                if (!response.HasErrors)
                {
                    if (currencyType == CurrencyType.COIN)
                    {
                        GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent("YOUR_PLAY_GAMES_EVENT_ID_COIN_SPENT", (uint)amount);
                    }
                    else if (currencyType == CurrencyType.CARTRIDGE)
                    {
                        GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent("YOUR_PLAY_GAMES_EVENT_ID_CARTRIDGE_SPENT", (uint)amount);
                    }
                   
                    UpdateCurrency();
                }
                else
                    Debug.Log("Error saving debit " + currencyType);
            });

        // Same pattern as GrantCurrency: one immediate fetch, plus one after a successful debit. A
        // refused debit is only logged.
        UpdateCurrency();
    }
}
