/*
 * Checks the purchase flow, the missing-product warning and the ad callbacks after Boot. The
 * purchase test depends on its order: an unpaid purchase first, then PayNextPurchase so that the
 * next purchase succeeds and credits the pack's cartridges to both the balance and the top bar.
 */
using System.Linq;
using GameSparks.Core;
using UnityEngine.Purchasing;
using Xunit;

public class BillingAndAdsTests : GameTest
{
    [Fact]
    public void AnUnpaidPurchaseCreditsNothingAndAPaidOneCreditsItsPack()
    {
        Boot();
        var pack = IAPManager.Instance.TapePacks[0];
        Assert.Equal("$0.99", IAPManager.Instance.GetLocalizedPrice(pack.ProductId));
        int cartridge = CurrencyManager.Instance.Cartridge;
        bool? result = null;
        // result stays null until the callback fires, which tells "no callback" apart from a
        // failed purchase.
        IAPManager.Instance.onInAppPuchased += ok => result = ok;

        // An unpaid purchase never completes: no callback, and no buy-goods request goes to the
        // backend.
        IAPManager.Purchase(pack.ProductId);
        Host.RunFrames(5);
        Assert.Null(result);
        Assert.DoesNotContain("GooglePlayBuyGoodsRequest", GSBackend.Sent.Select(r => r.Kind));

        UnityPurchasing.PayNextPurchase = true;
        IAPManager.Purchase(pack.ProductId);
        Host.RunFrames(5);
        Assert.True(result);
        Assert.Equal(cartridge + pack.Cartridge, CurrencyManager.Instance.Cartridge);
        Assert.Equal((cartridge + pack.Cartridge).ToString(), Shown("TopBar/Cartridge"));
    }

    [Fact]
    public void AnUnknownProductWarnsAndShowsNoPrice()
    {
        Boot();
        // An unknown id returns "-" and opens the warning popup with the not-found message.
        Assert.Equal("-", IAPManager.Instance.GetLocalizedPrice("no_such_pack"));
        Assert.Equal("FAIL. Product not found", Shown("PopupWarning/Body"));
    }

    [Fact]
    public void AdsRewardOnCompletionAndReportTheInterstitialWhenHidden()
    {
        Boot();
        int rewarded = 0, viewed = 0;

        // Both callbacks must have run exactly once within five frames.
        AdsManager.WatchRewardedVideo(() => rewarded++);
        AdsManager.ShowInterstitial(() => viewed++);
        Host.RunFrames(5);

        Assert.Equal(1, rewarded);
        Assert.Equal(1, viewed);
    }
}
