/*
 * Beats the first Maldonado level, reloads the main menu, then walks from the campaign buttons to
 * the level buttons and the pre-level menu and into the level, checking the stars, the locks, the
 * objective texts and the night choice stored on entry.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CampaignTests : GameTest
{
    const string Maldonado = "5c0a1f0000000000e1000001";

    [Fact]
    public void TheCampaignMenuShowsStarsLocksLevelsAndEntersTheChosenLevel()
    {
        Boot();
        PlayerData.Instance.BeatLevel(Maldonado, 0, 1, true, true, false);
        Host.RunFrames(3);
        SceneManager.LoadScene("MainMenu");
        Host.RunFrames(3);

        var buttons = Object.FindObjectsOfType<CampaignButton>();
        // One beaten level gives Maldonado 2 of its 12 stars, and the menu's total is 2.
        Assert.Equal(new[] { "Maldonado 2/12", "Harbor 0/9" }, buttons.Select(b => b.campaignName.text + " " + b.stars.text));
        Assert.Equal(2, Find<MainMenuControl>().totalStarts);

        buttons[0].GetComponent<Button>().OnPointerClick(null);
        var levels = Object.FindObjectsOfType<LevelButton>();
        // Only the beaten level and the one after it are unlocked, and the beaten level shows two
        // filled stars.
        Assert.Equal(new[] { true, true, false, false }, levels.Select(l => l.button.interactable));
        Assert.Equal("StarFilled", levels[0].stars[1].sprite.name);
        Assert.Equal("StarEmpty", levels[0].stars[2].sprite.name);

        levels[1].button.OnPointerClick(null);
        Host.RunFrames(2);
        Assert.Equal(new[] { "Old Market", "Rescue 2 Survivals", "Kill 40 Zombies", "Finish 240 Seconds", "Maldonado" },
            new[] { "LevelName", "Objective1", "Objective2", "Objective3", "CampaignName" }.Select(l => Shown("PreLevelMenu/" + l)));
        // The night button is locked for this level, and entering stores Night as 0 rather than
        // leaving the -1 default.
        Assert.False(Find<PreLevelMenu>().buttonNight.interactable);

        GameObject.Find("PreLevelMenu/Play").GetComponent<Button>().OnPointerClick(null);
        Host.RunFrames(2);
        Assert.Equal("cid_mald_1", ActiveScene);
        Assert.Equal(0, PlayerPrefs.GetInt("Night", -1));
    }
}
