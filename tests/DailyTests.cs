/*
 * Walks the daily screens through taps. The crate reveals four loot items and returns to the menu.
 * The daily reward pays its first slot once and stays closed after a reboot. A quest shows
 * progress, survives a failed collect and is then collected. Missions keep their draw and advance
 * after a level is finished with its zombies killed. Coin checks in the first two tests share a
 * 1000-coin start: 1100 after the 100 reward, 1250 after the crate's 250 gold.
 */
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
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
            // Each reveal is either a weapon card (name and power) or a currency card (name and
            // amount).
            shown.Add(GameObject.Find("CratePanel/Weapon") != null ? Shown("CratePanel/Weapon/Name0") + " " + Shown("CratePanel/Weapon/Item/Power")
                : Shown("CratePanel/Currency/Name0") + " " + Shown("CratePanel/Currency/Amount"));
            Tap("CratePanel/Open");
        }
        // Sorting makes the check independent of the reveal order.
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
        // The popup's seven slot values; only today's first slot is tappable.
        Assert.Equal(new[] { "100", "5", "200", "1", "300", "10", "1" }, System.Array.ConvertAll(days, d => d.valueText.text));
        Assert.Equal(new[] { true, false }, new[] { days[0].button.interactable, days[1].button.interactable });
        Assert.True(days[3].icons[2].gameObject.activeSelf);

        // Claiming the 100-coin slot sends the reward event and closes the popup.
        Tap("DailyRewardPopup/Window/Day0", 70);
        Assert.Contains("TRIGGER_DAILY_REWARD", Keys("LogEventRequest"));
        Assert.Equal("1100", Shown("TopBar/Coin"));
        Assert.Null(GameObject.Find("DailyRewardPopup"));
        Tap("MainMenu/CrateButton");
        // Five opens step through the crate's reveals and back to the menu, and the claimed popup
        // does not come back that day or after a new Boot.
        for (int i = 0; i < 5; i++) Tap("CratePanel/Open", 10);
        Assert.Equal("MainMenu", ActiveScene);
        Assert.Null(GameObject.Find("DailyRewardPopup/Window"));

        Boot();
        Assert.Null(GameObject.Find("DailyRewardPopup/Window"));
    }

    [Fact]
    public void DailyQuestsShowProgressCollectAFullOneAndCountDownToMidnight()
    {
        Boot();
        // A match result of 10 fills the first quest, shown as 10 / 10.
        DataModels.MatchData.SendMatchResult(10);
        Open("MissoesMenu");
        Assert.Equal(new[] { "complet_quest\ntouchHere", "quest_win_matches", "quest_win_battleroyale" }, Texts("MissoesMenu/Quests/Quest", "missionText"));
        Assert.Equal(new[] { "10 / 10", "1 / 3", "0 / 1" }, Texts("MissoesMenu/Quests/Quest", "progressText"));
        var left = System.TimeSpan.Parse(Shown("MissoesMenu/Quests/Timer"));
        // The timer counts down to the next UTC midnight, within 2 seconds either way.
        Assert.InRange((System.TimeSpan.FromHours(24) - System.DateTime.UtcNow.TimeOfDay - left).TotalSeconds, -2, 2);

        Tap("MissoesMenu/Quests/Quest1");
        // With the collect request failing, no loading popup stays open and the quest still reads
        // as uncollected.
        GSBackend.FailRequests.Add("COLLECT_QUEST");
        Tap("MissoesMenu/Quests/Quest0");
        Assert.Null(GameObject.Find("Modals/LoadingPopup"));
        Assert.Equal("complet_quest\ntouchHere", Shown("MissoesMenu/Quests/Quest0/missionText"));
        GSBackend.FailRequests.Clear();
        Tap("MissoesMenu/Quests/Quest0");
        // Both attempts reach the backend; the second credits the currencies and replaces the
        // quest with the next one.
        Assert.Equal(new[] { "COLLECT_QUEST", "COLLECT_QUEST" }, System.Array.FindAll(Keys("LogEventRequest"), k => k == "COLLECT_QUEST"));
        Assert.Equal(new[] { "1150", "55" }, new[] { Shown("TopBar/Coin"), Shown("TopBar/Cartridge") });
        Assert.NotNull(GameObject.Find("MissoesMenu/Quests/Quest0/Collected"));
        Assert.Equal("quest_kill_players", Shown("MissoesMenu/Quests/Quest0/missionText"));
    }

    [Fact]
    public void DailyMissionsAreDrawnKeptAndAdvanceWithAFinishedLevelAndItsZombieKills()
    {
        Boot();
        Open("MissoesMenu");
        var missions = Find<DailyMissions>().missions;
        var drawn = new[] { PlayerPrefs.GetInt("Mission1"), PlayerPrefs.GetInt("Mission2"), PlayerPrefs.GetInt("Mission3") };
        // Stored mission ids start at 1, hence id - 1 into the missions array.
        Assert.Equal(System.Array.ConvertAll(drawn, id => missions[id - 1].missionName), Texts("MissoesMenu/Missions/Mission", "Title"));
        var first = missions[drawn[0] - 1];
        Assert.Equal("0/" + first.totalTick, Shown("MissoesMenu/Missions/Mission0/Ticks"));

        Open("MainMenu");
        Tap("MainMenu/CampaignGrid/CampaignButton(Clone)");
        Find<LevelButton>().button.OnPointerClick(null);
        Tap("PreLevelMenu/Play");
        Assert.True(Host.RunUntil(() => Find<CharModel>() != null && Find<CharModel>().CharControler.activeChar, 10));
        // Each kill objective takes 100 damage credited to the hero; the 5.6 seconds then let the
        // level end.
        foreach (var zombie in Object.FindObjectsOfType<MissionObjective>().Where(o => o.objectiveType == MissionObjectiveType.KILLS).ToArray())
            zombie.GetComponent<Health>().Damage(100, false, Find<CharModel>());
        Host.RunSeconds(5.6f);
        Tap("HUD/Ending/MainMenu");
        Assert.True(Host.RunUntil(() => ActiveScene == "MainMenu", 30));
        Open("MissoesMenu");
        // The draw is unchanged after the level, with one level finished (1/3) and 20 of 100
        // zombie kills counted.
        Assert.Equal(drawn, new[] { PlayerPrefs.GetInt("Mission1"), PlayerPrefs.GetInt("Mission2"), PlayerPrefs.GetInt("Mission3") });
        Assert.Equal(new[] { "mission_win_matches", "mission_finish_levels", "mission_kill_zombies" }, Texts("MissoesMenu/Missions/Mission", "Title"));
        Assert.Equal(new[] { "0/2", "1/3", "20/100" }, Texts("MissoesMenu/Missions/Mission", "Ticks"));
    }

    static string[] Texts(string card, string text)
    {
        // Reads the same child text under the numbered cards 0, 1 and 2.
        return new[] { 0, 1, 2 }.Select(i => Shown(card + i + "/" + text)).ToArray();
    }
}
