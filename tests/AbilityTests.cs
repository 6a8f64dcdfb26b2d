/*
 * Drives a campaign level frame by frame and checks the hero's abilities: the special button that
 * starts the hero's ultimate, the ultimate button that drops the weapon's turret, grenade, mine or
 * airstrike, the dash, zone buffs, and how buffs end on expiry, on death or when the arcade swaps
 * the gun. The static helpers share one flow. A test boots or enters a level, Put moves the hero,
 * Shoot taps fire, Kills and Charge fill the ultimate meter, and Ultimate waits for the special
 * and taps it. Assertions then read Buttons and Buffs after the host has advanced by frames or
 * seconds, so each wait must cover the game timer it checks.
 */
using System.Linq;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>Part 4: the ability buttons, buffs and zones, ultimates, grenades and turrets in a campaign level.</summary>
public class AbilityTests : LevelTest
{
    /// <summary>
    /// Calls Find on each read rather than keeping a reference, so a test that enters a second
    /// level reads that level's buttons.
    /// </summary>
    static SpecialUI Buttons { get { return Find<SpecialUI>(); } }
    /// <summary>
    /// Buff names in list order; tests compare whole arrays, so both which buffs are active and
    /// their order (the ultimate's before the turret's) are checked.
    /// </summary>
    static string[] Buffs { get { return Hero.buffController.buffList.Select(b => b.buffName).ToArray(); } }

    /// <summary>Plays the first level with that hero or weapon skin equipped, from the main menu.</summary>
    static void EnterLevelWith(string hero = "NULL", string heroSkin = "NULL", string weapon = "NULL", string weaponSkin = "NULL")
    {
        Boot();
        // EquipItem takes the weapon pair before the hero pair, the reverse of this method's
        // parameter order, which is why call sites use named arguments.
        PlayerData.Instance.EquipItem(weapon, weaponSkin, hero, heroSkin);
        Host.RunFrames(5);
        EnterLevel();
    }

    static void Put(Vector3 position)
    {
        // Warps the navmesh agent rather than the transform; the two frames let zone triggers see
        // the new spot before callers assert on buffs.
        Hero.CharControler.agent.Warp(position);
        Host.RunFrames(2);
    }

    static void Shoot()
    {
        // Fire is held for two frames and then released, so the game sees exactly one tap.
        ReInput.SetButton(0, "Fire", true);
        Host.RunFrames(2);
        ReInput.SetButton(0, "Fire", false);
    }

    /// <summary>Kills that many zombies at the hero's feet and waits for their kills to be reported.</summary>
    static void Kills(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Each zombie spawns 0.3 units in front of the hero and gets one frame to start up. It
            // is then dealt exactly its remaining hp with the hero as the source, so the kill
            // counts toward the hero's meter.
            var zombie = Ez.Pooly.Pooly.Spawn("ZombieFast", Hero.transform.position + new Vector3(0, 0, 0.3f), Quaternion.identity).GetComponent<Health>();
            Host.RunFrame();
            zombie.Damage(zombie.hp, false, Hero);
        }
        // The wait covers the kill reports before callers read the ultimate meter.
        Host.RunSeconds(3.5f);
    }

    /// <summary>Gains the ultimate's charge: five kills.</summary>
    static void Charge()
    {
        // Each kill is worth a fifth of the meter: four kills read 0.8 in the first test, and the
        // fifth makes the button interactable.
        Kills(5);
        Assert.True(Buttons.buttonUltimate.interactable);
    }

    [Fact]
    public void TheSpecialChargesAndStartsTheHerosUltimateTheKillsChargeTheUltimateThatStartsTheWeaponsSpecialAndTheDashReloads()
    {
        EnterLevel();
        var ui = Buttons;
        // Five seconds in, the special's fill is near half, so its charge takes about ten seconds,
        // and a tap before then grants no buff.
        Host.RunSeconds(5);
        Assert.InRange(ui.buttonSpecialReload.fillAmount, 0.45f, 0.55f);
        Click("HUD/GameHud/Special");
        Assert.Empty(Buffs);
        // 5.1 more seconds passes the roughly ten-second charge.
        Host.RunSeconds(5.1f);
        Assert.True(ui.buttonSpecial.interactable);

        Click("HUD/GameHud/Special");
        Assert.Equal(new[] { "Ultimate_Jack" }, Buffs);
        Assert.False(ui.buttonSpecial.interactable);
        Assert.True(Hero.CharView.body.GetComponent<UltimateDoubleDamage>().fxDoubleDamage.activeSelf);

        // With the ultimate meter empty the tap does nothing: the buffs are unchanged and the fill
        // stays at 0.
        Click("HUD/GameHud/Ultimate");
        Assert.Equal(new[] { "Ultimate_Jack" }, Buffs);
        Assert.Equal(0, ui.buttonUltimateReload.fillAmount);
        Kills(4);
        // Four of five kills: 4 / 5 = 0.8, compared to three decimals.
        Assert.Equal(0.8f, ui.buttonUltimateReload.fillAmount, 3);
        // The meter is still short of full, so this tap is ignored too.
        Click("HUD/GameHud/Ultimate");
        Assert.Equal(new[] { "Ultimate_Jack" }, Buffs);
        Kills(1);
        // The fifth kill fills the meter; the tap adds the turret's buff after the ultimate's and
        // spends the meter back to 0.
        Click("HUD/GameHud/Ultimate");
        Assert.Equal(new[] { "Ultimate_Jack", "Special_Turret" }, Buffs);
        Assert.False(ui.buttonUltimate.interactable);
        Assert.Equal(0, ui.buttonUltimateReload.fillAmount);

        var at = Hero.transform.position;
        Click("HUD/GameHud/Dash");
        Host.RunSeconds(1);
        // One dash carries the hero between 1.3 and 1.6 units, and a second later its reload bar
        // is about half full.
        Assert.InRange((Hero.transform.position - at).magnitude, 1.3f, 1.6f);
        Assert.InRange(ui.reloadDashFeedback.fillAmount, 0.4f, 0.6f);
        at = Hero.transform.position;
        // A tap while the dash reloads leaves the hero in place.
        Click("HUD/GameHud/Dash");
        Host.RunSeconds(0.5f);
        Assert.Equal(at, Hero.transform.position);
        // About 2.2 seconds after the first dash a tap moves the hero again, although canDash
        // reads false just before it.
        Host.RunSeconds(0.7f);
        Assert.False(Hero.canDash);
        Click("HUD/GameHud/Dash");
        Host.RunSeconds(0.5f);
        Assert.NotEqual(at, Hero.transform.position);
    }

    [Fact]
    public void ZonesBuffTheHeroWhileInsideStealthHidesItUntilAShotAndEachBuffEndsAfterItsDuration()
    {
        EnterLevel();
        var skin = Hero.textureChange.skinnedMesh;
        var fx = Hero.conditionsFX;
        // The point (0, 0, -10) is inside a grass zone, which grants Buff_Grass, stealth and the
        // Grass material.
        Put(new Vector3(0, 0, -10));
        Assert.Equal(new[] { "Buff_Grass" }, Buffs);
        Assert.True(Hero.IsStealth);
        Assert.Equal("Grass", skin.material.name);
        // A shot drops stealth and restores the default skin, and after 1.1 seconds still in the
        // grass, stealth returns.
        Shoot();
        Assert.False(Hero.IsStealth);
        Assert.Equal("Jack_Default_Skin", skin.material.name);
        Host.RunSeconds(1.1f);
        Assert.True(Hero.IsStealth);
        // Leaving for the origin removes the buff and the stealth together.
        Put(Vector3.zero);
        Assert.Empty(Buffs);
        Assert.False(Hero.IsStealth);
        Assert.Equal("Jack_Default_Skin", skin.material.name);

        var health = Hero.health;
        // The 50 damage gives the heal zone room to show. After 2.05 seconds hp reads 70, and
        // condition effect 4 stays on while the buff lasts.
        health.Damage(50, false, null);
        Put(new Vector3(10, 0, 0));
        Assert.Equal(new[] { "Buff_Heal" }, Buffs);
        Assert.True(fx[4].activeSelf);
        Host.RunSeconds(2.05f);
        Assert.Equal(70, health.hp);
        // The heal buff ends after about four seconds although the hero never left the zone, and
        // hp then stops rising.
        Host.RunSeconds(2);
        Assert.Empty(Buffs);
        Assert.False(fx[4].activeSelf);
        int healed = health.hp;
        Host.RunSeconds(1);
        Assert.Equal(healed, health.hp);

        // The zone at (-10, 0, 0) costs 10 hp within 1.05 seconds. Leaving it stops the loss at
        // once, as the following second shows.
        Put(new Vector3(-10, 0, 0));
        Host.RunSeconds(1.05f);
        Assert.Equal(healed - 10, health.hp);
        Put(Vector3.zero);
        Assert.Empty(Buffs);
        Host.RunSeconds(1);
        Assert.Equal(healed - 10, health.hp);
    }

    [Fact]
    public void TheHerosDeathEndsEveryBuff()
    {
        EnterLevel();
        // Charge plus the special give two buffs: the hero's ultimate and the turret.
        Charge();
        Ultimate();
        Click("HUD/GameHud/Ultimate");
        Host.RunSeconds(0.2f);
        Assert.Equal(2, Buffs.Length);
        // Dealing exactly the hero's hp kills it; within 0.2 seconds every buff is gone and no
        // turret is left.
        Hero.health.Damage(Hero.health.hp, false, null);
        Host.RunSeconds(0.2f);
        Assert.Empty(Buffs);
        Assert.Null(Find<TurretControl>());
    }

    /// <summary>Charges the special button and taps it: the hero's ultimate starts.</summary>
    static void Ultimate()
    {
        // Waits up to 11 seconds for the special, which covers the roughly ten-second charge.
        Assert.True(Host.RunUntil(() => Buttons.buttonSpecial.interactable, 11));
        Click("HUD/GameHud/Special");
    }

    [Fact]
    public void EachHerosUltimateDoublesDamageHealsAndHidesOrMakesImmortalUntilItsDuration()
    {
        EnterLevel();
        var zombie = Zombie(new Vector3(0, 0, 6)).GetComponent<Health>();
        Ultimate();
        var doubleDamage = Hero.CharView.body.GetComponent<UltimateDoubleDamage>();
        Assert.True(doubleDamage.fxDoubleDamage.activeSelf);
        // The shot under the ultimate leaves 76 hp, and the plain shot after the buff ends takes
        // 12 (76 to 64).
        Shoot();
        Host.RunSeconds(0.5f);
        Assert.Equal(76, zombie.hp);
        Host.RunSeconds(8);
        Assert.False(doubleDamage.fxDoubleDamage.activeSelf);
        Assert.Empty(Buffs);
        Shoot();
        Host.RunSeconds(0.5f);
        Assert.Equal(64, zombie.hp);

        // The hero equipped here heals half its maxHP, capped at maxHP. With maxHP 100 and 40 hp
        // after the hit, that gives min(40 + 50, 100) = 90.
        EnterLevelWith("5c0a1f0000000000a1000002", "5c3c26e2fa65840ee6fc83e3");
        var health = Hero.health;
        health.Damage(60, false, null);
        int hurt = health.hp;
        Ultimate();
        Assert.Equal(System.Math.Min(hurt + health.maxHP / 2, health.maxHP), health.hp);
        Assert.NotNull(GameObject.Find("HealFX(Clone)"));
        // This stealth also switches to the Invisible material and turns off the hero's collider;
        // all three revert after 8.1 seconds.
        Assert.True(Hero.IsStealth);
        Assert.Equal("Invisible", Hero.textureChange.skinnedMesh.material.name);
        Assert.False(Hero.CharControler.charPhysics.colliderHero.enabled);
        Host.RunSeconds(8.1f);
        Assert.False(Hero.IsStealth);
        Assert.Equal("Rose_Default_Skin", Hero.textureChange.skinnedMesh.material.name);
        Assert.True(Hero.CharControler.charPhysics.colliderHero.enabled);

        EnterLevelWith("5c0a1f0000000000a1000003", "5c572f1779c77c8e13c7947e");
        var attacker = Zombie(new Vector3(0, 0, 1.5f)).GetComponent<StateControlEnemy>();
        // The zombie is pointed at the hero so that its forced hit has a target.
        attacker.chaseTarget = Hero.transform;
        health = Hero.health;
        Ultimate();
        Assert.True(Hero.immortalChar);
        Assert.True(Hero.CharView.body.GetComponent<UltimateImmortal>().fxImmortal.activeSelf);
        // DelayHit(0) forces the hit at once; under the immortal ultimate hp stays at maxHP.
        attacker.StartCoroutine(attacker.DelayHit(0));
        Host.RunFrames(2);
        Assert.Equal(health.maxHP, health.hp);
        Host.RunSeconds(8.1f);
        Assert.False(Hero.immortalChar);
        attacker.StartCoroutine(attacker.DelayHit(0));
        Host.RunFrames(2);
        // After the ultimate ends, the same hit costs 10 hp.
        Assert.Equal(health.maxHP - 10, health.hp);
    }

    /// <summary>
    /// In the arcade's level, with the coins of five kills, the ultimate charged and the special too, the hero walks
    /// into the arcade and taps those buttons while it swaps his gun (he is not in control), then plays on past
    /// their buffs' durations.
    /// </summary>
    static void TapWhileTheArcadeSwapsTheGun(params string[] buttons)
    {
        Play(1);
        Charge();
        Assert.True(Host.RunUntil(() => Buttons.buttonSpecial.interactable, 11));
        // Standing on the arcade takes control from the hero within 0.3 seconds, and the taps land
        // inside that window.
        Put(Find<ArcadeBonus>().transform.position);
        Host.RunSeconds(0.3f);
        Assert.False(Hero.CharControler.activeChar);
        foreach (var button in buttons) Click("HUD/GameHud/" + button);
        // 10.5 seconds covers the swap and the buffs' durations, by which time control has
        // returned.
        Host.RunSeconds(10.5f);
        Assert.True(Hero.CharControler.activeChar);
    }

    /// <summary>Boots and equips that hero, for the next level played.</summary>
    static void Equip(string hero, string heroSkin)
    {
        Boot();
        // Unlike EnterLevelWith, this does not enter a level, because the arcade helper plays
        // level 1 itself.
        PlayerData.Instance.EquipItem("NULL", "NULL", hero, heroSkin);
        Host.RunFrames(5);
    }

    [Fact]
    public void BuffsGainedWhileTheArcadeSwapsTheGunLeaveNothingBehind()
    {
        // Jack's double damage: the new gun's shot deals its own damage.
        TapWhileTheArcadeSwapsTheGun("Special");
        Zombie(new Vector3(0, 0, 6));
        Shoot();
        Host.RunSeconds(0.5f);
        // The damage text must show the new gun's own Damage value, so the ultimate's doubling did
        // not carry over to the swapped gun.
        Assert.Contains(Hero.weapon.weaponData.Damage.ToString(), Object.FindObjectsOfType<DamageTextManager>().Select(t => t._textInfo.text));

        // Brutus's resistance: a hit hurts him again.
        Equip("5c0a1f0000000000a1000003", "5c572f1779c77c8e13c7947e");
        TapWhileTheArcadeSwapsTheGun("Special");
        int hp = Hero.health.hp;
        Hero.health.Damage(10, false, null);
        // A 10-point hit costs the full 10, so the resistance ended with the swap.
        Assert.Equal(hp - 10, Hero.health.hp);

        // Rose's stealth and the gun's turret: no turret is left standing.
        Equip("5c0a1f0000000000a1000002", "5c3c26e2fa65840ee6fc83e3");
        TapWhileTheArcadeSwapsTheGun("Special", "Ultimate");
        Assert.Null(Find<TurretControl>());
    }

    [Fact]
    public void TheTurretDropsOnTheHeroOpensShootsTheNearestZombieAndGoesWhenItsBuffEnds()
    {
        EnterLevel();
        Charge();
        var near = Zombie(new Vector3(4, 0, 4)).GetComponent<Health>();
        var far = Zombie(new Vector3(-6, 0, 6)).GetComponent<Health>();
        Click("HUD/GameHud/Ultimate");
        var turret = Find<TurretControl>();
        // The turret spawns 10 units above the hero, lands at y 0.72 within 1.5 seconds and turns
        // active.
        Assert.Equal(Hero.transform.position + new Vector3(0, 10, 0), turret.transform.position);
        Host.RunSeconds(1.5f);
        Assert.Equal(0.72f, turret.transform.position.y, 2);
        Assert.True(turret.activeTurret);
        Host.RunFrames(2);
        // The point (4, 0, 4) is about 5.7 units from the origin and (-6, 0, 6) about 8.5, so the
        // zombie at the first point is the one targeted.
        Assert.Same(near.transform, turret.targeEnemy);
        Assert.True(Host.RunUntil(() => near.hp == 0, 3));
        // The far zombie stays at full hp while the near one dies within 3 seconds.
        Assert.Equal(far.maxHP, far.hp);

        Host.RunSeconds(7);
        // Unity's == null is true for a destroyed object, so this checks that the turret was
        // removed when its buff ended, leaving smoke behind.
        Assert.True(turret == null);
        Assert.Empty(Buffs);
        Assert.NotNull(GameObject.Find("TurretSmoke(Clone)"));

        // Elsewhere, a turret gained again while one stands replaces it.
        Put(Hero.transform.position + new Vector3(0, 0, 25));
        Charge();
        Click("HUD/GameHud/Ultimate");
        turret = Find<TurretControl>();
        Charge();
        Click("HUD/GameHud/Ultimate");
        // Within 0.3 seconds the second drop destroys the first turret, leaving one turret and a
        // single turret buff.
        Host.RunSeconds(0.3f);
        Assert.True(turret == null);
        Assert.Single(Object.FindObjectsOfType<TurretControl>());
        Assert.Equal(new[] { "Special_Turret" }, Buffs);

        // A zombie it shoots walks out of its range: it lets it go after its delay.
        turret = Find<TurretControl>();
        var zombie = Zombie(new Vector3(4, 0, 4)).GetComponent<Health>();
        Assert.True(Host.RunUntil(() => turret.targeEnemy == zombie.transform, 2));
        // Warped 16 units past the turret, the zombie is dropped as a target within 1.5 seconds;
        // after one more second its hp holds for the next 1.5.
        zombie.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(turret.transform.position + new Vector3(0, 0, 16));
        Assert.True(Host.RunUntil(() => !turret.lookEnemy, 1.5f));
        Host.RunSeconds(1);
        int hp = zombie.hp;
        Host.RunSeconds(1.5f);
        Assert.Equal(hp, zombie.hp);
    }

    [Fact]
    public void AGrenadeTurretsGrenadeExplodesOnItsTargetAndHurtsEnemiesInTheRadiusButNotTheImmune()
    {
        EnterLevelWith(weapon: "5c0a1f0000000000c1000002", weaponSkin: "5c0a1f0000000000d1000201");
        Charge();
        var target = Zombie(new Vector3(0, 0, 6)).GetComponent<Health>();
        // This zombie sits 1.5 units to the side and 1 unit past the target, about 1.8 units away,
        // inside the blast; the one at 12 is 6 units behind the target, outside it.
        var beside = Zombie(new Vector3(1.5f, 0, 7)).GetComponent<Health>();
        var immune = Zombie(new Vector3(-1.5f, 0, 7)).GetComponent<Health>();
        // Immunity to teams 0 and 1 keeps this zombie untouched although it is as close as the one
        // beside the target.
        immune.GetComponent<BulletDetect>().teamImmunity = new[] { 0, 1 };
        var away = Zombie(new Vector3(0, 0, 12)).GetComponent<Health>();
        Click("HUD/GameHud/Ultimate");

        Assert.True(Host.RunUntil(() => target.hp < target.maxHP, 5));
        // One more frame after the target is first hurt lets the blast reach the others before
        // their hp is read.
        Host.RunFrames(1);
        Assert.Equal(70, target.hp);
        Assert.Equal(70, beside.hp);
        Assert.Equal(immune.maxHP, immune.hp);
        Assert.Equal(away.maxHP, away.hp);
        Assert.Equal(Hero.health.maxHP, Hero.health.hp);
    }

    [Fact]
    public void AMineExplodesWhenItsBuffEndsAndAnAirstrikeSendsItsMissilesAheadOfTheHero()
    {
        EnterLevelWith(weapon: "5c0a1f0000000000c1000001", weaponSkin: "5c0a1f0000000000d1000103");
        Charge();
        var zombie = Zombie(new Vector3(2, 0, 0)).GetComponent<Health>();
        Click("HUD/GameHud/Ultimate");
        // The mine is placed within 1.5 seconds. The hero steps 6 units back, and 1.6 seconds
        // later it has exploded, leaving the zombie at 80 and the hero unhurt.
        Host.RunSeconds(1.5f);
        Assert.NotNull(Find<TurretExplosion>());
        Put(new Vector3(0, 0, -6));
        Host.RunSeconds(1.6f);
        Assert.Null(Find<TurretExplosion>());
        Assert.Equal(80, zombie.hp);
        Assert.Equal(Hero.health.maxHP, Hero.health.hp);
        Assert.NotNull(GameObject.Find("TurretSmoke(Clone)"));

        EnterLevelWith(weapon: "5c0a1f0000000000c1000002", weaponSkin: "5c0a1f0000000000d1000203");
        Charge();
        zombie = Zombie(new Vector3(0, 0, 10)).GetComponent<Health>();
        Click("HUD/GameHud/Ultimate");
        // The first missile hits within 2 seconds and leaves 60 hp; 1.5 seconds later the zombie
        // is dead.
        Assert.True(Host.RunUntil(() => zombie.hp < zombie.maxHP, 2));
        Assert.Equal(60, zombie.hp);
        Host.RunSeconds(1.5f);
        Assert.Equal(0, zombie.hp);
        Assert.Equal(Hero.health.maxHP, Hero.health.hp);
        // Two more seconds clear the spawner and the buff.
        Host.RunSeconds(2);
        Assert.Null(Find<TurretSpawner>());
        Assert.Empty(Buffs);
    }
}
