using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DailyTests : MenuTest
{
    [Fact]
    public void TheDailyCrateRevealsItsLootOnePerTapThenGoesBackToTheMainMenu()
    {
        Boot();
        Tap("MainMenu/CrateButton");
        Tap("CratePanel/Open", 10);
        Assert.Null(GameObject.Find("Modals/LoadingPopup"));
        var shown = new List<string>();
        for (int i = 0; i < 4; i++)
        {
            shown.Add(GameObject.Find("CratePanel/Weapon") != null ? Shown("CratePanel/Weapon/Name0") + " " + Shown("CratePanel/Weapon/Item/Power")
                : Shown("CratePanel/Currency/Name0") + " " + Shown("CratePanel/Currency/Amount"));
            Tap("CratePanel/Open");
        }
        shown.Sort();
        Assert.Equal(new[] { "Diamond 5", "Fuel 2", "Gold 250", "Shotgun 45" }, shown);
        Assert.Equal("MainMenu", ActiveScene);
        Assert.Null(GameObject.Find("CratePanel"));
        Assert.Equal("1250", Shown("TopBar/Coin"));
    }

    [Fact]
    public void TheDailyRewardPopupClaimsTodaysSlotOnceADay()
    {
        Boot();
        var days = Find<DailyRewardPopup>().items;
        Assert.Equal(new[] { "100", "5", "200", "1", "300", "10", "1" }, System.Array.ConvertAll(days, d => d.valueText.text));
        Assert.Equal(new[] { true, false }, new[] { days[0].button.interactable, days[1].button.interactable });
        Assert.True(days[3].icons[2].gameObject.activeSelf);

        Tap("DailyRewardPopup/Window/Day0", 70);
        Assert.Contains("TRIGGER_DAILY_REWARD", Keys("LogEventRequest"));
        Assert.Equal("1100", Shown("TopBar/Coin"));
        Assert.Null(GameObject.Find("DailyRewardPopup"));

        Boot();
        Assert.Null(GameObject.Find("DailyRewardPopup/Window"));
    }
}
