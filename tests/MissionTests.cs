using System.Linq;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Missions and the end of campaign levels entered from the main menu.</summary>
public class MissionTests : LevelTest
{
    const string Maldonado = "5c0a1f0000000000e1000001";

    static MissionsManager Missions { get { return Find<MissionsManager>(); } }

    /// <summary>Opens that level of that campaign from the main menu, the levels before it beaten with all stars.</summary>
    static void Play(int campaign, int level, string button = "PreLevelMenu/Play")
    {
        Boot();
        for (int i = 0; i < level; i++) PlayerData.Instance.BeatLevel(Maldonado, i, 1, true, true, true);
        Host.RunFrames(3);
        SceneManager.LoadScene("MainMenu");
        Host.RunFrames(3);
        Object.FindObjectsOfType<CampaignButton>()[campaign].GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
        Object.FindObjectsOfType<LevelButton>()[level].button.OnPointerClick(null);
        Host.RunFrames(2);
        Click(button);
        RunUntilStarted();
    }

    static void Move(Vector3 to) { Hero.CharControler.agent.Warp(to); Host.RunFrames(2); }

    static Health[] Yard()
    {
        return Object.FindObjectsOfType<MissionObjective>().Where(o => o.objectiveType == MissionObjectiveType.KILLS).Select(o => o.GetComponent<Health>()).ToArray();
    }

    static void Kill(Health health) { health.Damage(health.hp, false, Hero); }

    /// <summary>Picks up the coins of zombies killed at the hero's feet.</summary>
    static void PickCoins(int count)
    {
        for (int i = 0; i < count; i++)
        {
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
        Assert.False(Missions.startMission);
        Host.RunSeconds(5.6f);
    }

    static GSBackend.SentRequest[] Sent(string key) { return GSBackend.Sent.Where(r => r.EventKey == key).ToArray(); }

    [Fact]
    public void KillsSuppliesTimeAndTheSurvivalWavesTickTheirObjectivesAndTheTextsFollow()
    {
        EnterLevel();
        Assert.Equal("Kill 0/20 Zombies", Shown("HUD/GameHud/Missions/Main"));
        Kill(Yard()[0]);
        Assert.Equal("Kill 1/20 Zombies", Shown("HUD/GameHud/Missions/Main"));
        Move(GameObject.Find("Supply").transform.position);
        Assert.Equal("Collect 1/3 Objects", Missions.GetSecondary2MissionText());
        Assert.Equal(2, Object.FindObjectsOfType<MissionObjective>().Count(o => o.name == "Supply"));
        Host.RunSeconds(3);
        Assert.Equal("Survival 3/90 Seconds", Shown("HUD/GameHud/Missions/Secondary/Text"));

        Play(0, 2);
        Kill(Yard()[0]);
        Assert.Equal("Destroy 1/4 Objects", Shown("HUD/GameHud/Missions/Main"));
        var waves = Find<WaveUI>();
        for (int wave = 1; wave <= 2; wave++)
        {
            Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<StateControlEnemy>().Length == wave + 1, 5));
            Host.RunFrames(2);
            foreach (var zombie in Object.FindObjectsOfType<StateControlEnemy>()) Kill(zombie.health);
            Assert.True(Host.RunUntil(() => waves.uiEndWave.activeSelf, 5));
        }
        Assert.Equal("Kill 3/60 Zombies", Shown("HUD/GameHud/Missions/Secondary/Text"));
    }
}
