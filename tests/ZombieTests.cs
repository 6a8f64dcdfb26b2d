using System.Collections.Generic;
using System.Linq;
using Ez.Pooly;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Zombies in campaign levels entered from the main menu: their states, kinds, spawning, hazards, survival and arcade.</summary>
public class ZombieTests : LevelTest
{
    /// <summary>Beats the levels before it, then plays that level of the first campaign from its map.</summary>
    static void Play(int level)
    {
        Boot();
        for (int i = 0; i < level; i++) PlayerData.Instance.BeatLevel("5c0a1f0000000000e1000001", i, 1, true, true, false);
        Host.RunFrames(3);
        SceneManager.LoadScene("MainMenu");
        Host.RunFrames(3);
        Click("MainMenu/CampaignGrid/CampaignButton(Clone)");
        Object.FindObjectsOfType<LevelButton>()[level].button.OnPointerClick(null);
        Click("PreLevelMenu/Play");
        RunUntilStarted();
    }

    static StateControlEnemy Spawn(string kind, Vector3 offset)
    {
        return Pooly.Spawn(kind, Hero.transform.position + offset, Quaternion.LookRotation(-offset)).GetComponent<StateControlEnemy>();
    }

    static string State(StateControlEnemy zombie) { return zombie.currentState.name; }

    static bool Until(StateControlEnemy zombie, string state, float seconds) { return Host.RunUntil(() => State(zombie) == state, seconds); }

    /// <summary>An animator bool as the animator holds it.</summary>
    static bool Bool(StateControlEnemy zombie, string name)
    {
        var values = (Dictionary<string, object>)typeof(Animator).GetField("parameters", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(zombie.enemyAnimator.animaZombie);
        return values.TryGetValue(name, out var value) && (bool)value;
    }

    static void Kill(StateControlEnemy zombie) { zombie.health.Damage(zombie.health.hp, false, Hero); }

    static void Move(Vector3 to) { Hero.CharControler.agent.Warp(to); Host.RunFrames(2); }

    [Fact]
    public void AZombiePatrolsHearsInvestigatesSeesChasesStrikesLosesAStealthedHeroAndDiesWithBloodSoundAndACoin()
    {
        EnterLevel();
        var walker = Spawn("ZombieFast", new Vector3(0, 0, 20));
        var zombie = Spawn("ZombieFast", new Vector3(0, 0, 9));
        Host.RunSeconds(0.5f);
        Assert.Equal("Patrol", State(walker));
        Assert.Contains(walker.agent.destination, Object.FindObjectsOfType<WayPoints>().Select(w => w.transform.position));
        Assert.Equal("Listen", State(zombie));

        Assert.True(Until(zombie, "Investigate", 2));
        Host.RunFrame();
        Assert.Equal(Hero.transform.position, zombie.agent.destination);
        Assert.True(Until(zombie, "Chase", 5));
        Assert.True(Host.RunUntil(() => Bool(zombie, "Attack"), 5));
        Assert.Contains(zombie.enemySound.aSource.lastPlayedShot, zombie.enemySound.soundsAttack);
        Assert.Equal(100, Hero.health.hp);
        Host.RunSeconds(0.6f);
        Assert.Equal(90, Hero.health.hp);
        Host.RunSeconds(1);
        Assert.Equal(80, Hero.health.hp);

        Hero.IsStealth = true;
        Host.RunFrames(2);
        Assert.Equal("NotFound", State(zombie));
        Assert.True(Until(zombie, "Patrol", 3));
        Host.RunSeconds(1);
        Kill(zombie);
        Host.RunFrame();
        Assert.Equal("Death", State(zombie));
        Assert.True(Bool(zombie, "Death"));
        Assert.Contains(zombie.enemySound.aSource.lastPlayedShot, zombie.enemySound.soundsDeath);
        Assert.Equal(zombie.transform.position, Find<PickupCoin>().transform.position);
        Host.RunSeconds(2.1f);
        Assert.False(zombie.gameObject.activeSelf);
        Assert.Equal(zombie.smokeDeathPivot.position, GameObject.Find("ExplosionZombieRed(Clone)").transform.position);
    }

    [Fact]
    public void AGuardIdlesIgnoresAStealthedHeroThenGrabsSlowsAndReleasesIt()
    {
        EnterLevel();
        Hero.IsStealth = true;
        var guard = Spawn("ZombieSlow", new Vector3(0, 0, 4));
        Host.RunSeconds(1);
        Assert.Equal("Idle", State(guard));
        Assert.True(Bool(guard, "Idle"));

        Hero.IsStealth = false;
        Assert.True(Host.RunUntil(() => guard.holding, 5));
        Assert.Same(Hero.transform, guard.transform.parent);
        Assert.False(guard.agent.enabled);
        Assert.Equal(0.9f, Hero.zombieHolding, 3);
        Assert.True(Host.RunUntil(() => !guard.holding, 3));
        Assert.Null(guard.transform.parent);
        Assert.True(Until(guard, "NotFound", 2));
        Assert.Equal(1, Hero.zombieHolding, 3);
    }
}
