/*
 * Checks that currency changes reach the top bar labels. In a debug build the cheat panel grants
 * currency, and the labels still update after being hidden and shown. In a release build the panel
 * is absent and an overdraft leaves the balance and the spent event untouched.
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class CurrencyTests : GameTest
{
    [Fact]
    public void CheatPanelGrantsAndConsumingSpendsWhatTheLabelsShowEvenAfterBeingHidden()
    {
        Host.DebugBuild = true;
        Boot();
        Assert.NotNull(GameObject.Find("CheatPanel"));
        int coin = CurrencyManager.Instance.Coin;
        Assert.Equal(coin.ToString(), Shown("TopBar/Coin"));

        Find<CheatCodes>().GiveGold();
        Host.RunFrames(5);
        // The cheat adds 500 gold, shows it, and reports 500 to the coin-earned event.
        Assert.Equal((coin + 500).ToString(), Shown("TopBar/Coin"));
        Assert.Equal(500UL, PlayGamesPlatform.Instance.Events.Counts["YOUR_PLAY_GAMES_EVENT_ID_COIN_EARNED"]);

        var topBar = GameObject.Find("TopBar");
        // Hiding and showing the top bar checks that its labels keep following changes made
        // afterwards.
        topBar.SetActive(false);
        topBar.SetActive(true);
        Find<CheatCodes>().GiveEXP();
        Find<CheatCodes>().GiveCartridge();
        CurrencyManager.Instance.ConsumeCurrency(200, CurrencyType.COIN);
        Host.RunFrames(5);
        // 500 granted minus 200 spent leaves coin + 300.
        Assert.Equal((coin + 300).ToString(), Shown("TopBar/Coin"));
        Assert.Equal("540", Shown("TopBar/Fame"));
        Assert.Equal("550", Shown("TopBar/Cartridge"));
    }

    [Fact]
    public void ConsumingMoreThanTheBalanceIsRefusedAndTheCheatPanelStaysHiddenInReleaseBuilds()
    {
        Boot();
        Assert.Null(GameObject.Find("CheatPanel"));
        int cartridge = CurrencyManager.Instance.Cartridge;

        // Asking for one more cartridge than the balance is refused: the balance, the label and
        // the spent event are all unchanged.
        CurrencyManager.Instance.ConsumeCurrency(cartridge + 1, CurrencyType.CARTRIDGE);
        Host.RunFrames(5);

        Assert.Equal(cartridge, CurrencyManager.Instance.Cartridge);
        Assert.Equal(cartridge.ToString(), Shown("TopBar/Cartridge"));
        Assert.False(PlayGamesPlatform.Instance.Events.Counts.ContainsKey("YOUR_PLAY_GAMES_EVENT_ID_CARTRIDGE_SPENT"));
    }
}
