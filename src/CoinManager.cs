/*
 * Keeps the HUD's coin count. StartSetup must run first: it stores the HudManager and subscribes
 * CoinValorHudManager to TakeCoin, so each TakeCoin call adds hud.coinValor to currentCoin and
 * refreshes the label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CoinManager : MonoBehaviour
{
    public Text textCoin;
    [HideInInspector]
    public int _coinValor = 1;
    public int currentCoin;
    public int _coinExtraValor;

    
    private HudManager hudManager;

    public Action TakeCoin;

    [HideInInspector]
    public CurrencyType currency;

    public void StartSetup(HudManager hud)
    {
        hudManager = hud;
        currency = CurrencyType.COIN;
        // Each StartSetup call adds another subscription, so two calls would make every TakeCoin
        // add coinValor twice.
        TakeCoin += CoinValorHudManager;
    }

    public void UpdateTextCoin()
    {
        if (textCoin != null)
        {
            textCoin.text = currentCoin.ToString();
        }
    }

    private void CoinValorHudManager()
    {
        // With coinValor 1 and 10 coins held, the count becomes 11.
        currentCoin += hudManager.coinValor;
        if (textCoin != null)
        {
            textCoin.text = currentCoin.ToString();
        }
    }

    public void CoinDelivery()
    {
        // Closes the loading opened at the level's end once the granted coins are in, once.
        Singleton<CurrencyManager>.Instance.onCurrencyUpdated -= CoinDelivery;
        if(Singleton<Modals>.Instance.onLoadEnded != null)
        {
            Singleton<Modals>.Instance.onLoadEnded();
        }
    }
}
