using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Part 4: the ability buttons, buffs and zones, ultimates, grenades and turrets in a campaign level.</summary>
public class AbilityTests : LevelTest
{
    static SpecialUI Buttons { get { return Find<SpecialUI>(); } }
    static string[] Buffs { get { return Hero.buffController.buffList.Select(b => b.buffName).ToArray(); } }

    /// <summary>Plays the first level with that hero or weapon skin equipped, from the main menu.</summary>
    static void EnterLevelWith(string hero = "NULL", string heroSkin = "NULL", string weapon = "NULL", string weaponSkin = "NULL")
    {
        Boot();
        PlayerData.Instance.EquipItem(weapon, weaponSkin, hero, heroSkin);
        Host.RunFrames(5);
        EnterLevel();
    }

    [Fact]
    public void TheSpecialChargesAndStartsTheHerosUltimateTheUltimateStartsTheWeaponsSpecialAndTheDashReloads()
    {
        EnterLevel();
        var ui = Buttons;
        Host.RunSeconds(5);
        Assert.InRange(ui.buttonSpecialReload.fillAmount, 0.45f, 0.55f);
        Click("HUD/GameHud/Special");
        Assert.Empty(Buffs);
        Host.RunSeconds(5.1f);
        Assert.True(ui.buttonSpecial.interactable);

        Click("HUD/GameHud/Special");
        Assert.Equal(new[] { "Ultimate_Jack" }, Buffs);
        Assert.False(ui.buttonSpecial.interactable);
        Assert.True(Hero.CharView.body.GetComponent<UltimateDoubleDamage>().fxDoubleDamage.activeSelf);

        Click("HUD/GameHud/Ultimate");
        Assert.Equal(new[] { "Ultimate_Jack", "Special_Turret" }, Buffs);
        Assert.False(ui.buttonUltimate.interactable);
        Hero.specialCharge = 0.5f;
        Assert.Equal(0.5f, ui.buttonUltimateReload.fillAmount);
        Assert.False(ui.buttonUltimate.interactable);
        Hero.specialCharge = 1;
        Assert.True(ui.buttonUltimate.interactable);

        var at = Hero.transform.position;
        Click("HUD/GameHud/Dash");
        Host.RunSeconds(1);
        Assert.InRange((Hero.transform.position - at).magnitude, 1.3f, 1.6f);
        Assert.InRange(ui.reloadDashFeedback.fillAmount, 0.4f, 0.6f);
        at = Hero.transform.position;
        Click("HUD/GameHud/Dash");
        Host.RunSeconds(0.5f);
        Assert.Equal(at, Hero.transform.position);
        Host.RunSeconds(0.7f);
        Assert.False(Hero.canDash);
        Click("HUD/GameHud/Dash");
        Host.RunSeconds(0.5f);
        Assert.NotEqual(at, Hero.transform.position);
    }
}
