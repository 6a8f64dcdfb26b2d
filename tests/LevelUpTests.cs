/*
 * Pushes LEVEL_UP messages through GSBackend as the server would and checks the level-up popup.
 * The checks cover its level, coin and cartridge figures, which reward icons show, and the hero
 * and weapon alerts saved in PlayerPrefs and shown in the menu. They also cover the coin icons
 * that fly out on close and the level achievement that is unlocked.
 */
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using Xunit;

public class LevelUpTests : GameTest
{
    /// <summary>
    /// Builds the message data: the level, the given hero ids as a list of objects, and fixed
    /// rewards of 100 coins and 10 cartridges. weapon_reward is absent unless a test adds it.
    /// </summary>
    static GSData LevelUp(int level, params string[] heroes)
    {
        var data = new GSData();
        data.BaseData["level"] = level;
        data.BaseData["hero_reward"] = heroes.Cast<object>().ToList();
        data.BaseData["coin"] = 100;
        data.BaseData["cartridge"] = 10;
        return data;
    }

    [Fact]
    public void TheLevelUpMessageOpensThePopupWithItsRewardsAndAlerts()
    {
        Boot();
        string weapon = MetaData.Instance.weapons.Keys.First();
        // Rewarding the equipped hero and the first weapon in MetaData lights the first two of the
        // six icons and sets both alerts to 1.
        var data = LevelUp(3, PlayerData.Instance.equippedHero);
        data.BaseData["weapon_reward"] = new List<object> { weapon };

        GSBackend.Push("LEVEL_UP", data);
        Host.RunFrames(2);

        var popup = Find<PopupLevelUp>();
        Assert.NotNull(popup);
        Assert.True(Modals.Instance.isPopupOpen);
        Assert.Equal("3", Shown("PopupLevelUp/Level"));
        Assert.Equal("100", Shown("PopupLevelUp/Coin"));
        Assert.Equal("10", Shown("PopupLevelUp/Cartridge"));
        Assert.Equal(new[] { true, true, false, false, false, false }, popup.icons.Select(i => i.gameObject.activeSelf));
        Assert.Equal(1, PlayerPrefs.GetInt("HeroAlert"));
        Assert.Equal(1, PlayerPrefs.GetInt("WeaponAlert"));
        Assert.NotNull(GameObject.Find("HeroAlert"));
        Assert.NotNull(GameObject.Find("WeaponAlert"));

        popup.ClosePopup();
        Host.RunFrames(2);
        // Closing the popup starts the resource feedback: ten coin icons appear, all gone within
        // two seconds, and the modal reports closed.
        var coins = Find<ResourcesFeedback>().GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("CoinIcon")).ToList();
        Assert.Equal(10, coins.Count);
        Host.RunSeconds(2);
        Assert.DoesNotContain(Find<ResourcesFeedback>().GetComponentsInChildren<Transform>(), t => t.name.StartsWith("CoinIcon"));
        Assert.False(Modals.Instance.isPopupOpen);
    }

    [Fact]
    public void ALevelUpWithoutItemsHidesTheRewardPanelAndRaisesNoAlert()
    {
        Boot();
        // With no hero or weapon reward, the Rewards panel stays hidden and HeroAlert stays 0, yet
        // the level 5 achievement still unlocks.
        GSBackend.Push("LEVEL_UP", LevelUp(5));
        Host.RunFrames(2);

        Assert.Equal("5", Shown("PopupLevelUp/Level"));
        Assert.Null(GameObject.Find("PopupLevelUp/Rewards"));
        Assert.Equal(0, PlayerPrefs.GetInt("HeroAlert"));
        Assert.True(GooglePlayGames.PlayGamesPlatform.Instance.Achievements.ContainsKey("achievement_level_5"));
    }
}
