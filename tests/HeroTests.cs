/*
 * Drives the hero in a campaign level through Rewired axes, buttons and keys. It covers walking
 * and aiming with the sticks, camera follow, and lock-on to the nearest zombie. It also covers
 * fire rate, magazine and reload, team immunity, the rifle's charged shot, melee hits with
 * knockback, and the feedback a zombie's hit raises on the hero. Zombies come from
 * LevelTest.Zombie with their state machines off, so distances and angles stay fixed.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

public class HeroTests : LevelTest
{
    /// <summary>
    /// Unity's yaw: 0 faces +z, 90 faces +x.
    /// </summary>
    static float Yaw { get { return Hero.transform.eulerAngles.y; } }

    [Fact]
    public void TheSticksMoveAndAimTheHeroAndAimingLocksOntoTheNearestZombie()
    {
        EnterLevel();
        // The camera turns the stick by 45 degrees, so full right becomes world direction (0.707,
        // 0, -0.707). The hero walks toward +x and -z and faces atan2(0.707, -0.707) = 135.
        ReInput.SetAxis(0, "Horizontal", 1);
        Host.RunSeconds(1);
        ReInput.SetAxis(0, "Horizontal", 0);
        Host.RunFrames(2);
        var at = Hero.transform.position;
        Assert.True(at.x > 3 && at.z < -3, "moved to " + at);
        Assert.Equal(135, Yaw, 1);
        // Once the hero has stopped, the camera sits exactly at the hero's position plus
        // SmoothFollow's offset.
        Assert.Equal(at + Find<SmoothFollow>().offset, Camera.main.transform.position);

        // Aim stick full left becomes world (-0.707, 0, 0.707), a yaw of -45, which reads back as
        // 315.
        ReInput.SetAxis(0, "HorizontalAim", -1);
        Host.RunFrames(3);
        ReInput.SetAxis(0, "HorizontalAim", 0);
        Assert.Equal(315, Yaw, 1);

        // The zombie at (3, 0, 3) is about 4.24 away, against 4.5 for the other one. Holding A
        // must therefore lock onto it and turn the hero to atan2(3, 3) = 45.
        var near = Zombie(new Vector3(3, 0, 3));
        Zombie(new Vector3(-4.5f, 0, 0));
        Host.PressKey(KeyCode.A);
        Host.RunSeconds(0.5f);
        Assert.Same(near, Hero.targetedEnemy);
        Assert.Equal(45, Yaw, 1);
        Assert.True(near.GetComponent<StateControlEnemy>().playerSelect.selectObj.activeSelf);

        Host.ReleaseKey(KeyCode.A);
        Host.RunSeconds(0.5f);
        Assert.Null(Hero.targetedEnemy);
    }

    [Fact]
    public void BulletsLeaveByRateAndMagazineAndHurtOnlyTargetsOfAnotherTeam()
    {
        EnterLevel();
        // Immunity to team 0 must leave this zombie at full health even though it stands in the
        // line of fire at 3, while the one behind it at 6 is killed.
        var immune = Zombie(new Vector3(0, 0, 3)).GetComponent<BulletDetect>();
        immune.teamImmunity = new[] { 0 };
        var target = Zombie(new Vector3(0, 0, 6)).GetComponent<Health>();
        int shots = 0;
        Hero.weapon.onShotFired += () => shots++;

        ReInput.SetButton(0, "Fire", true);
        Host.RunSeconds(1);
        // Three shots come in the first second and twelve after 4.1, emptying the twelve-round
        // magazine and showing the reload. After 1.3 more the magazine reads 12/12 and the held
        // trigger has fired a thirteenth shot.
        Assert.Equal(3, shots);
        Host.RunSeconds(3.1f);
        Assert.Equal(12, shots);
        Assert.NotNull(GameObject.Find("HUD/GameHud/Reload"));
        Host.RunSeconds(1.3f);
        Assert.Equal("12/12", Shown("HUD/GameHud/Bullets"));
        Assert.Null(GameObject.Find("HUD/GameHud/Reload"));
        Assert.Equal(13, shots);
        ReInput.SetButton(0, "Fire", false);
        // A further second with the trigger released must add no shot.
        Host.RunSeconds(1);

        Assert.Equal(13, shots);
        Assert.Equal(0, target.hp);
        Assert.Equal(immune.GetComponent<Health>().maxHP, immune.GetComponent<Health>().hp);
        Assert.Equal(Hero.health.maxHP, Hero.health.hp);
    }

    [Fact]
    public void TheRifleFiresNoTapBeforeItsAimLinesCloseAndOneFullShotOnReleaseAfter()
    {
        Boot();
        // EnterLevel boots again, so this rifle and skin equip must survive a reload of the
        // Loading scene.
        PlayerData.Instance.EquipItem("5c0a1f0000000000c1000003", "5c1e5982cb8f66e6e12ec3c0");
        Host.RunFrames(5);
        EnterLevel();
        var target = Zombie(new Vector3(0, 0, 6)).GetComponent<Health>();
        int shots = 0;
        Hero.weapon.onShotFired += () => shots++;
        Host.PressKey(KeyCode.A);
        // A 0.1 tap is released before the aim lines close and must fire nothing.
        Host.RunSeconds(0.1f);
        Host.ReleaseKey(KeyCode.A);
        Host.RunSeconds(1);
        Assert.Equal(0, shots);

        Host.PressKey(KeyCode.A);
        Host.RunSeconds(1);
        // After a full second held, the rifle is ready but has not fired. The shot goes off only
        // on release and takes exactly the weapon's Damage, cast to int, from the target.
        Assert.True(Hero.weapon.onRifle && Hero.weapon.canShoot);
        Assert.Equal(target.maxHP, target.hp);
        Host.ReleaseKey(KeyCode.A);
        Host.RunSeconds(1);
        Assert.Equal(target.maxHP - (int)Hero.weapon.weaponData.Damage, target.hp);
        Assert.Equal(1, shots);
    }

    [Fact]
    public void TheMeleeButtonHitsAndKnocksBackTheZombieInReachOncePerSwing()
    {
        EnterLevel();
        var zombie = Zombie(new Vector3(0, 0, 1.5f));
        Host.RunFrames(2);
        var start = zombie.position;

        // Two clicks in the same frame count as one swing: the zombie takes a single hit, leaving
        // 75 hp, and shows the Damage material.
        Click("HUD/GameHud/Melee");
        Click("HUD/GameHud/Melee");
        Host.RunFrame();
        Assert.Equal(75, zombie.GetComponent<Health>().hp);
        Assert.Equal("Damage", zombie.GetComponent<DamageMaterial>().skinnedMesh.material.name);
        Assert.True(Hero.melee.hiting);
        // The gun is hidden as the swing starts. The clip event brings it back by 0.4 while the
        // swing still runs, and by 1.0 the swing is over, the agent is back on and the melee
        // contact list is empty.
        Assert.False(Hero.CharView.weaponAppearence.activeSelf);
        Host.RunSeconds(0.4f);
        Assert.True(Hero.melee.hiting && Hero.CharView.weaponAppearence.activeSelf, "the swing clip's event puts the gun back");

        Host.RunSeconds(0.6f);
        Assert.True(zombie.position.z > 2.5f, "knocked back to " + zombie.position);
        Assert.False(Hero.melee.hiting);
        Assert.True(Hero.CharControler.agent.enabled);
        Assert.Empty(Hero.CharControler.charPhysics.stateControlEnemyMelee);

        // stepped back out of reach and up to it again, the next swing knocks it back as far
        float push = Vector3.Distance(start, zombie.position);
        Stick("", Hero.transform.position - zombie.position);
        Host.RunSeconds(0.5f);
        Stick("", zombie.position - Hero.transform.position);
        // The hero walks back until within 1.6, just past the 1.5 distance of the first swing.
        Assert.True(Host.RunUntil(() => Vector3.Distance(Hero.transform.position, zombie.position) < 1.6f, 2));
        Stick("", Vector3.zero);
        Host.RunFrames(2);
        start = zombie.position;
        Click("HUD/GameHud/Melee");
        Host.RunSeconds(1);
        Assert.Equal(push, Vector3.Distance(start, zombie.position), 1);
    }

    [Fact]
    public void AZombiesHitShowsItsNumberTheHitFlashTheBloodAndTheHealthBar()
    {
        EnterLevel();
        var zombie = Zombie(new Vector3(0, 0, 1.5f)).GetComponent<StateControlEnemy>();
        // With the state machine off, the chase target is set by hand and the hit coroutine starts
        // with no delay. One hit of 10 then lands within two frames, taking the hero to 90.
        zombie.chaseTarget = Hero.transform;
        zombie.StartCoroutine(zombie.DelayHit(0));
        Host.RunFrames(2);
        Assert.Equal(90, Hero.health.hp);
        Assert.Equal("Hit", Hero.textureChange.skinnedMesh.material.name);

        Host.RunSeconds(0.3f);
        // After 0.3 the hit material has reverted to the skin's own.
        Assert.Equal("Jack_Default_Skin", Hero.textureChange.skinnedMesh.material.name);
        Assert.Contains("10", Object.FindObjectsOfType<DamageTextManager>().Select(t => t._textInfo.text));
        var blood = Find<BloodFadeUI>().imageLowHP;
        Assert.True(blood.color.a > 0.5f);
        var bar = Hero.characterHealthBar._liveBar;
        Assert.True(bar.enabled);
        // The bar fill is the hp ratio, 90 of 100 = 0.9. Three seconds later the blood overlay's
        // alpha is back to 0 and the bar is hidden.
        Assert.Equal(0.9f, bar.fillAmount, 3);

        Host.RunSeconds(3);
        Assert.Equal(0, blood.color.a);
        Assert.False(bar.enabled);
    }
}
