/*
 * Walks the store menu in a single test: the shown prices, a tape pack bought with and without a
 * paid purchase, a coin pack paid in cartridges after a yes/no question, and the free coin reward
 * with its cooldown. The cartridge count goes 50, 50, 150, then 100 after the coin pack, and coins
 * go 1500 to 1650 with the free reward.
 */
using System;
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests : MenuTest
{
    [Fact]
    public void TheStoreSellsPacksByBillingConvertsCurrencyAndGivesFreeRewardsOnACooldown()
    {
        Boot();
        Open("LojaMenu");
        Assert.Equal(new[] { "$2.99", "$2.99", "$0.99", "$4.99", "$9.99", "$19.99" },
            new[] { "CoinPromo", "TapePromo", "TapePack0", "TapePack1", "TapePack2", "TapePack3" }.Select(p => Shown("LojaMenu/" + p + "/Price")));
        Assert.Equal("free_text", Shown("LojaMenu/FreeCoin/Text"));

        Tap("LojaMenu/TapePack0");
        Assert.Equal("50", Shown("LojaMenu/Cartridge"));
        Assert.DoesNotContain("GooglePlayBuyGoodsRequest", GSBackend.Sent.Select(r => r.Kind));
        // Without a paid purchase the first tap leaves cartridges at 50 and sends no buy request;
        // once the next purchase is paid, the same tap adds 100.
        UnityPurchasing.PayNextPurchase = true;
        Tap("LojaMenu/TapePack0");
        Assert.Equal("150", Shown("LojaMenu/Cartridge"));

        Tap("LojaMenu/CoinPack0");
        Tap("PopupQuestion/Yes");
        // Confirming CoinPack0 costs 50 cartridges (150 to 100) and leaves coins at 1500.
        Assert.Equal(new[] { "1500", "100" }, new[] { Shown("LojaMenu/Coin"), Shown("LojaMenu/Cartridge") });

        Tap("LojaMenu/FreeCoin");
        Assert.Equal("1650", Shown("LojaMenu/Coin"));
        Assert.StartsWith("5:59:", Shown("LojaMenu/FreeCoin/Text"));
        Assert.False(GameObject.Find("LojaMenu/FreeCoin").GetComponent<Button>().interactable);
        // The cooldown end is saved as DateTime ticks in a string, so it is parsed with long.Parse
        // and expected between 5.9 and 6 hours from now, matching the 5:59: countdown.
        Assert.InRange(new DateTime(long.Parse(PlayerPrefs.GetString("freeCoinTicks"))), DateTime.Now.AddHours(5.9), DateTime.Now.AddHours(6));
    }
}
