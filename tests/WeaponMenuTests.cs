/*
 * Checks the weapon menu: the stat labels, the weapon buttons' chosen color and levels, the skin
 * states, and a skin bought and then swapped back. Stats reads ten labels in a fixed order, so
 * each expected array lines up with that order. The skin purchase must update the mesh, material,
 * icon, equipped skin and cartridge label, and equipping back must not send a second inventory
 * refresh.
 */
using System.Linq;
using Xunit;

public class WeaponMenuTests : MenuTest
{
    /// <summary>
    /// Skin ids compared as whole strings with PlayerData.Instance.equippedWeaponSkin.
    /// </summary>
    const string Default = "5c0a1f0000000000d1000101", Gold = "5c0a1f0000000000d1000102";

    static string[] Stats()
    {
        return new[] { "Name", "Title", "damageText", "bulletsInMagText", "rateOfFireText", "reloadSpeed", "criticalChance", "stability", "handling", "range" }.Select(s => Shown("ArmasMenu/" + s)).ToArray();
    }

    [Fact]
    public void WeaponsShowTheirStatsAndSkinsStatesAndBuyAndEquipThem()
    {
        Boot();
        Open("ArmasMenu");
        Assert.Equal(new[] { "Pistol", "Pistol", "12", "12", "3", "1.2 s", "5 %", "70", "90", "40" }, Stats());
        var buttons = Find<WeaponMenu>().weapons.Select(w => w.GetComponent<SelectWeaponButton>()).ToArray();
        // Only the first button has its background in chosenColor, which marks the selected
        // weapon.
        Assert.Equal(new[] { true, false, false }, buttons.Select(b => b.buttonBG.color.Equals(b.chosenColor)));
        Assert.Equal(new[] { "1", "2", "5" }, buttons.Select(b => b.textLvl.text));
        Assert.Equal(new[] { "Equipped", "Buy", "levelRequired: 4" }, SkinStates("ArmasMenu"));

        // Equip returns the question's text when one is asked; buying Pistol_Gold for 40 tape
        // leaves the top bar at 10.
        Assert.Equal("DoBuy Pistol skin \nPistol_Gold for: 40 tape?", Equip("ArmasMenu", 1));
        var menu = Find<WeaponMenu>();
        Assert.Equal(new[] { "Pistol_Gold", "Pistol_Gold", Gold }, new[] { menu.meshFilter.mesh.name, menu.meshRenderer.materials[0].name, menu.iconManager.icon.sprite.name });
        Assert.Equal(Gold, PlayerData.Instance.equippedWeaponSkin);
        Assert.Equal("10", Shown("TopBar/Cartridge"));
        Assert.Equal(new[] { "Equip", "Equipped", "levelRequired: 4" }, SkinStates("ArmasMenu"));

        int sent = GameSparks.Core.GSBackend.Sent.Count;
        // Equipping a skin that is already owned asks nothing, so Equip returns null.
        Assert.Null(Equip("ArmasMenu", 0));
        Assert.Equal(Default, PlayerData.Instance.equippedWeaponSkin);
        // Equipping after the purchase reloads the data without running the purchase's refresh again.
        Assert.Empty(Inventory(sent));
        Assert.Equal("Equipped", Shown("ArmasMenu/Equip/Text"));

        // Selecting the second weapon swaps every stat label, and all three of its skins show
        // level 2 as the requirement.
        Tap("ArmasMenu/Weapons/Weapon1");
        Assert.Equal(new[] { "Pistol", "Shotgun", "45", "6", "1", "2 s", "10 %", "50", "60", "15" }, Stats());
        Assert.Equal(new[] { "levelRequired: 2", "levelRequired: 2", "levelRequired: 2" }, SkinStates("ArmasMenu"));
    }
}
