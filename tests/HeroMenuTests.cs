/*
 * Plays the heroes menu as a player does. It reads the first hero's stats and skin states, buys a
 * skin with cartridges and equips the default back. It then switches to the second hero, meets the
 * not-enough-funds popup that leads to the shop, and buys with coins once they are granted. After
 * each purchase it counts the inventory requests sent, to pin down how often the menu refreshes
 * hero data, including when the menu closes before the reload arrives.
 */
using System.Linq;
using Xunit;

public class HeroMenuTests : MenuTest
{
    /// <summary>
    /// Id strings compared with the skin equipped in PlayerData and with the hero icon's sprite
    /// name.
    /// </summary>
    const string Jack = "5c0a1f0000000000a1000001", Default = "5c0a1f0000000000b1000101", Military = "5c0a1f0000000000b1000102", Nurse = "5c0a1f0000000000b1000202";

    [Fact]
    public void HeroesShowTheirSkinsStatesAndBuyAndEquipThem()
    {
        Boot();
        Open("CharsMenu");
        Assert.Equal(new[] { "Jack", "100", "5.5", Jack }, new[] { Shown("CharsMenu/Name"), Shown("CharsMenu/Health"), Shown("CharsMenu/Speed"), Find<CharMenu>().iconManager.icon.sprite.name });
        Assert.Equal(new[] { "Equipped", "Buy", "levelRequired: 3" }, SkinStates("CharsMenu"));
        var buttons = Find<CharMenu>().chars.Select(c => c.GetComponent<SelectCharacterButtom>());
        // Select is deferred, so each later comparison on this query reads the button colors as
        // they are at that moment; only the equipped hero's button shows its chosen color.
        Assert.Equal(new[] { true, false, false }, buttons.Select(b => b.buttonBG.color.Equals(b.chosenColor)));

        Assert.Equal("DoBuy Jack skin \nJack_Military for: 50 tape?", Equip("CharsMenu", 1));
        Assert.Equal(Military, PlayerData.Instance.equippedHeroSkin);
        // Paying the 50-tape price leaves the cartridge counter at 0, so the account starts this
        // test with exactly 50.
        Assert.Equal("0", Shown("TopBar/Cartridge"));
        Assert.Equal(new[] { "Equip", "Equipped", "levelRequired: 3" }, SkinStates("CharsMenu"));

        // Inventory skips the requests counted here and looks only at those sent afterwards.
        int sent = GameSparks.Core.GSBackend.Sent.Count;
        Assert.Null(Equip("CharsMenu", 0));
        Assert.Contains("EQUIP_ITEM", Keys("LogEventRequest"));
        // Equipping after the purchase reloads the data without running the purchase's refresh again.
        Assert.Empty(Inventory(sent));
        Assert.Equal(Default, PlayerData.Instance.equippedHeroSkin);
        Assert.Equal("Equipped", Shown("CharsMenu/Equip/Text"));

        Tap("CharsMenu/Heroes/Hero1");
        Assert.Equal("Rose", Shown("CharsMenu/Name"));
        Assert.Equal(new[] { "Buy", "Blocked", "levelRequired: 6" }, SkinStates("CharsMenu"));
        Assert.Equal("DoBuy Rose skin \nRose_Default for: 2500 coin?", Equip("CharsMenu", 0));
        Assert.Equal("Você não tem recursos suficiente.", Shown("PopupQuestion/Body"));
        Host.RunSeconds(0.6f);
        Tap("PopupQuestion/Yes");
        Assert.NotNull(UnityEngine.GameObject.Find("LojaMenu"));

        // The account starts with 1000 coins, as the coin totals in the mission tests show, so
        // granting 1500 reaches Rose's 2500 price.
        CurrencyManager.Instance.GrantCurrency(1500, CurrencyType.COIN);
        Open("CharsMenu");
        Tap("CharsMenu/Heroes/Hero1");
        sent = GameSparks.Core.GSBackend.Sent.Count;
        Equip("CharsMenu", 0);
        // The same deferred query now shows the second hero's button as chosen, because buying
        // Rose also equips her.
        Assert.Equal(new[] { false, true, false }, buttons.Select(b => b.buttonBG.color.Equals(b.chosenColor)));
        // The second purchase's data reload refreshes the bought skin and hero once.
        Assert.Equal(new[] { "HEROSKIN", "HERO" }, Inventory(sent));

        // Bought, then the menu closed before the data reload: the closed menu refreshes nothing.
        CurrencyManager.Instance.GrantCurrency(50, CurrencyType.CARTRIDGE);
        Host.RunSeconds(0.6f);
        Tap("CharsMenu/Skins/Skin1");
        Tap("CharsMenu/Equip", 10);
        Tap("PopupQuestion/Yes", 2);
        // Leaving for the main menu right after the Yes tap closes the heroes menu before its data
        // reload. The ten frames after that must still equip Nurse but send no inventory refresh.
        Menu.OpenMenu("MainMenu");
        sent = GameSparks.Core.GSBackend.Sent.Count;
        Host.RunFrames(10);
        Assert.Equal(Nurse, PlayerData.Instance.equippedHeroSkin);
        Assert.Empty(Inventory(sent));
    }
}
