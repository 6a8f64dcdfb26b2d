/*
 * Plays campaign levels entered from the main menu and checks the mission system. It covers
 * objective counters and texts for kills, supplies, survival time, rescues, destruction and waves.
 * It checks a level's end: stars, BEAT_LEVEL request, coin grant and tutorial flag. It also covers
 * the revive countdown, a time trial's best time, the end chest's doubling and a distance
 * mission's exit arrow. Helpers beat earlier levels, teleport the hero, kill objectives outright
 * and drop coins at the hero's feet, and requests sent to GSBackend are read back by event key.
 */
using System.Linq;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Missions and the end of campaign levels entered from the main menu.</summary>
public class MissionTests : LevelTest
{
    /// <summary>
    /// Campaign id passed to BeatLevel and expected back in the BEAT_LEVEL request.
    /// </summary>
    const string Maldonado = "5c0a1f0000000000e1000001";

    /// <summary>
    /// Looked up on every read, so it names the current level's manager after Play loads another
    /// level.
    /// </summary>
    static MissionsManager Missions { get { return Find<MissionsManager>(); } }

    /// <summary>Opens that level of that campaign from the main menu, the first campaign's levels up to it beaten with all stars.</summary>
    static void Play(int campaign, int level, string button = "PreLevelMenu/Play")
    {
        Boot();
        // Unlike LevelTest.Play, this beats levels 0 through level inclusive, with all three star
        // flags true; Play(0, 1) beats levels 0 and 1 before opening level 1.
        for (int i = 0; i <= level; i++) PlayerData.Instance.BeatLevel(Maldonado, i, 1, true, true, true);
        Host.RunFrames(3);
        SceneManager.LoadScene("MainMenu");
        Host.RunFrames(3);
        // campaign indexes the CampaignButtons found and level the LevelButtons found. The two
        // frames let the pre-level menu open before button is clicked, which is Play, or Night for
        // a time trial.
        Object.FindObjectsOfType<CampaignButton>()[campaign].GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
        Object.FindObjectsOfType<LevelButton>()[level].button.OnPointerClick(null);
        Host.RunFrames(2);
        Click(button);
        RunUntilStarted();
    }

    /// <summary>
    /// Warp teleports the navigation agent without walking; the two frames let the level react to
    /// the new position.
    /// </summary>
    static void Move(Vector3 to) { Hero.CharControler.agent.Warp(to); Host.RunFrames(2); }

    /// <summary>The kill objectives: the yard's zombies, or the crates.</summary>
    static Health[] Yard()
    {
        // KILLS objectives carry the Health that Kill drains; the first level's yard zombies and
        // the third level's crates are both of this type.
        return Object.FindObjectsOfType<MissionObjective>().Where(o => o.objectiveType == MissionObjectiveType.KILLS).Select(o => o.GetComponent<Health>()).ToArray();
    }

    /// <summary>
    /// Damage by the full current hp, credited to the hero, brings hp to zero in one call.
    /// </summary>
    static void Kill(Health health) { health.Damage(health.hp, false, Hero); }

    /// <summary>Picks up the coins of zombies killed at the hero's feet.</summary>
    static void PickCoins(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // A ZombieFast spawned 0.3 ahead of the hero is killed the next frame, and three
            // frames let its coin be picked up. The Gold figure of 2 after PickCoins(2) shows one
            // coin per zombie.
            var zombie = Ez.Pooly.Pooly.Spawn("ZombieFast", Hero.transform.position + new Vector3(0, 0, 0.3f), Quaternion.identity);
            Host.RunFrame();
            Kill(zombie.GetComponent<Health>());
            Host.RunFrames(3);
        }
    }

    /// <summary>Kills the yard's zombies of the first level and waits for the end screen.</summary>
    static void Complete()
    {
        foreach (var zombie in Yard()) Kill(zombie);
        // Killing the last yard zombie must end the mission at once; the 5.6 wait covers the delay
        // before the end screen.
        Assert.False(Missions.startMission);
        Host.RunSeconds(5.6f);
    }

    static GSBackend.SentRequest[] Sent(string key) { return GSBackend.Sent.Where(r => r.EventKey == key).ToArray(); }

    [Fact]
    public void KillsSuppliesSurvivorsTimeAndTheSurvivalWavesTickTheirObjectivesAndTheTextsFollow()
    {
        EnterLevel();
        Assert.Equal("Kill 0/20 Zombies", Shown("HUD/GameHud/Missions/Main"));
        Kill(Yard()[0]);
        Assert.Equal("Kill 1/20 Zombies", Shown("HUD/GameHud/Missions/Main"));
        Move(GameObject.Find("Supply").transform.position);
        Assert.Equal("Collect 1/3 Objects", Missions.GetSecondary2MissionText());
        // After one supply is collected, two Supply objectives remain in the scene.
        Assert.Equal(2, Object.FindObjectsOfType<MissionObjective>().Count(o => o.name == "Supply"));
        Host.RunSeconds(3);
        Assert.Equal("Survival 3/90 Seconds", Shown("HUD/GameHud/Missions/Secondary/Text"));

        // Loads the second level within the same test; Yard, Hero and Missions are found afresh
        // there.
        Play(0, 1);
        Kill(Yard()[0]);
        Assert.Equal("Kill 4/40 Zombies", Shown("HUD/GameHud/Missions/Secondary/Text"));
        var survivor = GameObject.Find("Survivor").transform.position;
        // Moving onto the survivor, away to the origin and back again counts once: the rescue
        // reads 1/2, not 2/2.
        Move(survivor);
        Move(Vector3.zero);
        Move(survivor);
        Assert.Equal("Rescue 1/2 Survivals", Shown("HUD/GameHud/Missions/Main"));

        Play(0, 2);
        Kill(Yard()[0]);
        Assert.Equal("Destroy 1/4 Objects", Shown("HUD/GameHud/Missions/Main"));
        var waves = Find<WaveUI>();
        for (int wave = 1; wave <= 2; wave++)
        {
            // Wave n must bring n + 1 enemies, 2 then 3. All are killed, and the wave's end screen
            // must show before the next wave.
            Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<StateControlEnemy>().Length == wave + 1, 5));
            Host.RunFrames(2);
            foreach (var zombie in Object.FindObjectsOfType<StateControlEnemy>()) Kill(zombie.health);
            Assert.True(Host.RunUntil(() => waves.uiEndWave.activeSelf, 5));
        }
        Assert.Equal("Kill 3/60 Zombies", Shown("HUD/GameHud/Missions/Secondary/Text"));
    }

    [Fact]
    public void CompletionSavesTheStarsGrantsTheCoinsOnceShowsTheEndAndMarksTheTutorialCompleted()
    {
        EnterLevel();
        AccountData.Instance.SaveData("tutorialCompleted", "false");
        PickCoins(2);
        foreach (var supply in Object.FindObjectsOfType<MissionObjective>().Where(o => o.name == "Supply").ToArray()) Move(supply.transform.position);
        Complete();

        Assert.True(GameObject.Find("HUD/Ending").activeSelf);
        // The stars follow the missions shown: 20/20 kills fill the first, 0/90 survival leaves
        // the second empty, and 3/3 collected fills the third. Gold 2 is the two coins picked.
        Assert.Equal(new[] { "StarFilled", "StarEmpty", "StarFilled" }, Hud.missionUI.stars.Select(s => s.sprite.name));
        Assert.Equal(new[] { "2", "Kill 20/20 Zombies", "Survival 0/90 Seconds", "Collect 3/3 Objects" }, new[] { "Gold", "Mission1", "Mission2", "Mission3" }.Select(l => Shown("HUD/Ending/" + l)));
        var beat = Sent("BEAT_LEVEL").Single().Attributes;
        // The request carries the level id as a long and the stars as the strings True and False.
        Assert.Equal(new object[] { Maldonado, 0L, "True", "False", "True" }, new[] { "CAMPAIGN_ID", "LEVEL_ID", "STAR_1", "STAR_2", "STAR_3" }.Select(k => beat[k]));
        Host.RunSeconds(1);
        Assert.Equal(2L, Sent("GRANT_CURRENCY").Single().Attributes["AMOUNT"]);
        // The two picked coins are granted once, taking the starting 1000 to 1002.
        Assert.Equal(1002, CurrencyManager.Instance.Coin);
        Assert.Null(GameObject.Find("Modals/LoadingPopup"));

        Click("HUD/Ending/MainMenu");
        Assert.True(Host.RunUntil(() => ActiveScene == "MainMenu", 30));
        // The flag set to false earlier is true after returning to the menu. Level 0 then shows
        // its third star and level 1 is unlocked.
        Assert.True(AccountData.Instance.tutorialCompleted);
        Host.RunFrames(3);
        Click("MainMenu/CampaignGrid/CampaignButton(Clone)");
        var levels = Object.FindObjectsOfType<LevelButton>();
        Assert.Equal("StarFilled", levels[0].stars[2].sprite.name);
        Assert.True(levels[1].button.interactable);
    }

    [Fact]
    public void BootedStraightIntoTheTutorialTheLevelPlaysAndSavesTheFirstCampaignLevel()
    {
        Boot();
        AccountData.Instance.SaveData("tutorialCompleted", "false");
        Host.RunFrames(5);
        // With tutorialCompleted false, loading goes straight to cid_mald_0 instead of MainMenu;
        // the five frames before let the saved flag go out first.
        Boot("cid_mald_0");
        RunUntilStarted();
        Assert.Equal("Kill 0/20 Zombies", Shown("HUD/GameHud/Missions/Main"));
        Complete();
        Assert.Equal(Maldonado, Sent("BEAT_LEVEL").Single().Attributes["CAMPAIGN_ID"]);
        // The last account save after completion sets the flag back to "true".
        Assert.Equal("true", Sent("SAVE_TO_ACCOUNT").Last().Attributes["VALUE"]);
    }

    [Fact]
    public void TheHerosDeathFailsTheMissionAndOpensTheReviveScreenWithItsCountdownAndNoMoneyReviveUnder100Gold()
    {
        EnterLevel();
        Hero.health.Damage(Hero.health.hp, false, null);
        Assert.False(Missions.startMission);
        // The mission stops at death, and the failed result shows 2.6 later.
        Host.RunSeconds(2.6f);
        Assert.Equal("Falhou", Shown("HUD/Failed/Result"));
        var revive = Hud.videoTimeUI;
        Assert.True(GameObject.Find("HUD/DeathTime").activeSelf);
        Assert.False(revive.moneyReviveButton.interactable);
        Host.RunSeconds(2.5f);
        // The revive bar is about half full 2.5 later; after 2.6 more the revive screen is gone
        // and the failed screen remains.
        Assert.Equal(0.5f, revive.deathBar.fillAmount, 1);
        Host.RunSeconds(2.6f);
        Assert.Null(GameObject.Find("HUD/DeathTime"));
        Assert.NotNull(GameObject.Find("HUD/Failed"));
    }

    [Fact]
    public void ATimeTrialShowsItsTimeKeepsTheBestTimeThePreLevelPanelShowsAndTheLevelsStars()
    {
        Play(0, 1, "PreLevelMenu/Night");
        Assert.Equal("Rescue 0/2 Survivals", Shown("HUD/GameHud/Missions/Main"));
        Host.RunSeconds(2);
        var survivors = Object.FindObjectsOfType<MissionObjective>().Where(o => o.name == "Survivor").ToArray();
        Assert.Equal(2, survivors.Length);
        foreach (var survivor in survivors) Move(survivor.transform.position);
        // Read right after the last rescue, this value must equal the best time saved under
        // bestTimeTrial1, shown as 0:02.
        float time = Missions.currentTimeTrial;
        Host.RunSeconds(5.6f);
        Assert.True(GameObject.Find("HUD/Trial/Record").activeSelf);
        Assert.Equal("0:02", Shown("HUD/Trial/Time"));
        Assert.Equal(time, PlayerPrefs.GetFloat("bestTimeTrial1"));

        Click("HUD/Trial/MainMenu");
        Assert.True(Host.RunUntil(() => ActiveScene == "MainMenu", 30));
        Host.RunFrames(3);
        Click("MainMenu/CampaignGrid/CampaignButton(Clone)");
        var level = Object.FindObjectsOfType<LevelButton>()[1];
        // Finishing the trial fills level 1's third star, shows the record on the pre-level panel
        // and leaves Night enabled.
        Assert.Equal("StarFilled", level.stars[2].sprite.name);
        level.button.OnPointerClick(null);
        Assert.Equal("0:02", Shown("PreLevelMenu/Record"));
        Assert.True(GameObject.Find("PreLevelMenu/Night").GetComponent<UnityEngine.UI.Button>().interactable);
    }

    [Fact]
    public void TheEndChestDoublesItsCoinsThroughARewardedAd()
    {
        EnterLevel();
        PickCoins(3);
        Complete();
        Assert.Equal("3", Shown("HUD/Ending/Chest/Coin"));
        Click("HUD/Ending/Chest/Double");
        Host.RunSeconds(1);
        Assert.Null(GameObject.Find("HUD/Ending/Chest"));
        // Grants are 3, then the ad's 3, then 0, so coins go from 1000 to 1000 + 3 + 3 = 1006, and
        // the chest is closed.
        Assert.Equal(new object[] { 3L, 3L, 0L }, Sent("GRANT_CURRENCY").Select(r => r.Attributes["AMOUNT"]));
        Assert.Equal(1006, CurrencyManager.Instance.Coin);
    }

    [Fact]
    public void TheExitArrowPointsAtTheCompletionPointAndReachingItEndsTheDistanceMission()
    {
        // Opens the second campaign's first level, a distance mission.
        Play(1, 0);
        var point = Missions.completePoint.position;
        var arrow = Hero.GetComponentInChildren<CharFindEnd>().findEndObj.transform;
        Host.RunFrame();
        Assert.Equal("Specific point 40 m", Shown("HUD/GameHud/Missions/Main"));
        Stick("", Vector3.right);
        Host.RunSeconds(1);
        Stick("", Vector3.zero);
        Host.RunFrames(2);
        Assert.True(Hero.transform.position.x > 3, "walked to " + Hero.transform.position);
        // After walking right past x 3, the arrow's up vector must point at the completion point
        // to within 0.01.
        Assert.True(Vector3.Distance((point - Hero.transform.position).normalized, arrow.up) < 0.01f);
        // Warping to (10, 0, 30) leaves 15 m. Stopping 2 short of the point is enough to end the
        // mission with the first star.
        Move(new Vector3(10, 0, 30));
        Assert.Equal("Specific point 15 m", Shown("HUD/GameHud/Missions/Main"));
        Move(point + new Vector3(0, 0, -2));
        Assert.False(Missions.startMission);
        Assert.True(Missions.star1Complete);
    }
}
