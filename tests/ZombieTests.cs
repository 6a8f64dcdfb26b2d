/*
 * Spawns zombie prefabs by name near the hero, either in a level entered with EnterLevel or in a
 * mode started with Play, and steps time through Host to follow their state machines and what they
 * do to the hero. The helpers read the current state's name, wait for a state within a time limit,
 * read animator bools by reflection, pick out zombies spawned during play, kill a zombie with
 * exactly its remaining hp, and warp the hero. Most checks trace hero hp step by step from 100, so
 * each hit's size is fixed by the asserts.
 */
using System.Collections.Generic;
using System.Linq;
using Ez.Pooly;
using UnityEngine;
using Xunit;

/// <summary>Zombies in campaign levels entered from the main menu: their states, kinds, spawning, hazards, survival and arcade.</summary>
public class ZombieTests : LevelTest
{
    /// <summary>
    /// Tests compare states by name, so a renamed state breaks them.
    /// </summary>
    static string State(StateControlEnemy zombie) { return zombie.currentState.name; }

    /// <summary>
    /// Returns the result of Host.RunUntil; callers assert it, so a state not reached within the
    /// time limit fails the test.
    /// </summary>
    static bool Until(StateControlEnemy zombie, string state, float seconds) { return Host.RunUntil(() => State(zombie) == state, seconds); }

    /// <summary>An animator bool as the animator holds it.</summary>
    static bool Bool(StateControlEnemy zombie, string name)
    {
        // The animator keeps its parameters in a non-public dictionary, read here by reflection; a
        // name that isn't there reads as false, and a stored value that isn't a bool makes the
        // unboxing throw.
        var values = (Dictionary<string, object>)typeof(Animator).GetField("parameters", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(zombie.enemyAnimator.animaZombie);
        return values.TryGetValue(name, out var value) && (bool)value;
    }

    /// <summary>The zombies spawned in play, not the mission yard's.</summary>
    static StateControlEnemy[] Spawned() { return Object.FindObjectsOfType<StateControlEnemy>().Where(z => z.GetComponent<MissionObjective>() == null).ToArray(); }

    /// <summary>
    /// Damage equal to the current hp brings any zombie to zero however often it was hit before,
    /// and credits the kill to the hero.
    /// </summary>
    static void Kill(StateControlEnemy zombie) { zombie.health.Damage(zombie.health.hp, false, Hero); }

    /// <summary>
    /// The two frames let the warp take effect before the caller asserts, as with the spike damage
    /// checked right after moving onto Spikes.
    /// </summary>
    static void Move(Vector3 to) { Hero.CharControler.agent.Warp(to); Host.RunFrames(2); }

    [Fact]
    public void AZombiePatrolsHearsInvestigatesSeesChasesStrikesLosesAStealthedHeroAndDiesWithBloodSoundAndACoin()
    {
        EnterLevel();
        // The zombie at z 20 is expected to patrol toward a waypoint, while the one at z 9 listens
        // and then investigates.
        var walker = Spawn("ZombieFast", new Vector3(0, 0, 20));
        var zombie = Spawn("ZombieFast", new Vector3(0, 0, 9));
        Host.RunSeconds(0.5f);
        Assert.Equal("Patrol", State(walker));
        Assert.Contains(walker.agent.destination, Object.FindObjectsOfType<WayPoints>().Select(w => w.transform.position));
        Assert.Equal("Listen", State(zombie));

        Assert.True(Until(zombie, "Investigate", 2));
        Host.RunFrame();
        // One frame after Investigate the agent's destination is the hero's position.
        Assert.Equal(Hero.transform.position, zombie.agent.destination);
        Assert.True(Until(zombie, "Chase", 5));
        Assert.True(Host.RunUntil(() => Bool(zombie, "Attack"), 5));
        Assert.Contains(zombie.enemySound.aSource.lastPlayedShot, zombie.enemySound.soundsAttack);
        Assert.Equal(100, Hero.health.hp);
        Host.RunSeconds(0.6f);
        // Strikes land 10 at a time: 100, 90 after 0.6 s, then 80 one second later.
        Assert.Equal(90, Hero.health.hp);
        Host.RunSeconds(1);
        Assert.Equal(80, Hero.health.hp);

        // Stealth makes the chasing zombie drop to NotFound within two frames and go back to
        // Patrol within three seconds.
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
        // The coin drops at the position where the zombie died.
        Assert.Equal(zombie.transform.position, Find<PickupCoin>().transform.position);
        // Just over two seconds after death the zombie is deactivated and the red smoke appears at
        // smokeDeathPivot.
        Host.RunSeconds(2.1f);
        Assert.False(zombie.gameObject.activeSelf);
        Assert.Equal(zombie.smokeDeathPivot.position, GameObject.Find("ExplosionZombieRed(Clone)").transform.position);
    }

    [Fact]
    public void APlainZombieStandsUntilItSeesTheHeroThenComesAndStrikes()
    {
        EnterLevel();
        var zombie = Object.FindObjectsOfType<StateControlEnemy>().OrderBy(z => z.transform.position.x).First(); // the yard's first
        Host.RunSeconds(1);
        Assert.Equal("Start", State(zombie));
        var at = zombie.transform.position;
        // The hero lands 7 m along negative x from the zombie, which has to leave Start for Chase
        // within a second, hit the hero and move away from its spot.
        Move(at + new Vector3(-7, 0, 0));
        Assert.True(Until(zombie, "Chase", 1));
        Assert.True(Host.RunUntil(() => Hero.health.hp < Hero.health.maxHP, 5));
        Assert.True(Bool(zombie, "Attack"));
        Assert.NotEqual(at, zombie.transform.position);
    }

    [Fact]
    public void AGuardIdlesIgnoresAStealthedHeroThenGrabsSlowsAndReleasesIt()
    {
        EnterLevel();
        Hero.IsStealth = true;
        // With the hero in stealth, the zombie at z 4 stays Idle and sets the Idle bool.
        var guard = Spawn("ZombieSlow", new Vector3(0, 0, 4));
        Host.RunSeconds(1);
        Assert.Equal("Idle", State(guard));
        Assert.True(Bool(guard, "Idle"));

        Hero.IsStealth = false;
        Assert.True(Host.RunUntil(() => guard.holding, 5));
        // While holding, the guard is parented to the hero with its agent off, and zombieHolding
        // drops to 0.9; after the release it has no parent and the value is back to 1.
        Assert.Same(Hero.transform, guard.transform.parent);
        Assert.False(guard.agent.enabled);
        Assert.Equal(0.9f, Hero.zombieHolding, 3);
        Assert.True(Host.RunUntil(() => !guard.holding, 3));
        Assert.Null(guard.transform.parent);
        Assert.True(Until(guard, "NotFound", 2));
        Assert.Equal(1, Hero.zombieHolding, 3);
    }

    [Fact]
    public void TheThrowersBallAndTheFatZombiesVomitAndWormsHurtTheHero()
    {
        EnterLevel();
        var thrower = Spawn("ZombieThrower", new Vector3(0, 0, 9));
        var ball = thrower.GetComponent<EnemyEventBall>(); // the attack clip's events show the ball, then throw it
        Assert.True(Host.RunUntil(() => ball.ballThrow.activeSelf, 5));
        Assert.True(Bool(thrower, "Attack"));
        // The ball deals 12 (100 to 88) and is hidden again by then.
        Assert.True(Host.RunUntil(() => Hero.health.hp == 88, 1));
        Assert.False(ball.ballThrow.activeSelf);
        Pooly.Despawn(thrower.transform);

        var fat = Spawn("FatZombie", new Vector3(0, 0, 6));
        var vomit = fat.GetComponent<VomitingAction>(); // the attack clip's event
        Assert.True(Host.RunUntil(() => vomit.particule.activeSelf && vomit.system.isPlaying, 5));
        Host.RunFrame();
        // The collision is placed 1 m up and 0.6 m in front of the hero, heading forward; the
        // vomit takes 5 (88 to 83).
        Host.ParticleCollision(vomit.system, Hero.gameObject, Hero.transform.position + new Vector3(0, 1, 0.6f), Vector3.forward);
        Assert.Equal(83, Hero.health.hp);
        Assert.True(Until(fat, "Chase", 2));
        Kill(fat);
        Host.RunSeconds(2.1f);
        // The fat zombie's death leaves three worms; once all three are on the hero they bite it
        // down to 80 or less, and one melee swing removes one.
        Assert.Equal(3, Object.FindObjectsOfType<WormControl>().Length);
        Assert.NotNull(GameObject.Find("ExplosionZombieFat(Clone)"));
        Assert.True(Host.RunUntil(() => Hero.wormsList.Count == 3, 5));
        Host.RunSeconds(1.1f);
        Assert.True(Hero.health.hp <= 80, "bitten to " + Hero.health.hp);
        Click("HUD/GameHud/Melee");
        Host.RunFrame();
        Assert.Equal(2, Hero.wormsList.Count);
    }

    [Fact]
    public void TheBodyBuilderDashesAndTheDogBites()
    {
        EnterLevel();
        var builder = Spawn("BodyBuilderZombie", new Vector3(0, 0, 5));
        Assert.True(Until(builder, "Analyze", 1));
        Host.RunFrame();
        // While aiming in Analyze, the agent stands still with speed 0.
        Assert.Equal(0, builder.agent.speed);
        // A second one starts aiming later: each dashes when its own aim is done, and rests on its own.
        Host.RunSeconds(0.8f);
        var second = Spawn("BodyBuilderZombie", new Vector3(0, 0, -5));
        Assert.True(Until(second, "Analyze", 0.2f));
        // The first builder dashes at speed 8 while the second, spawned 0.8 s later, is still at
        // 0.
        Assert.True(Host.RunUntil(() => builder.agent.speed == 8, 1));
        Assert.Equal(0, second.agent.speed);
        Assert.True(Until(builder, "Rest", 1));
        Host.RunSeconds(0.4f);
        // The first builder's dash deals 20 (100 to 80).
        Assert.Equal(80, Hero.health.hp);
        Assert.True(Until(second, "Rest", 2));
        Move(Hero.transform.position + new Vector3(0, 0, 4)); // beside the first, out of the second's reach
        Assert.True(Host.RunUntil(() => Bool(builder, "AreaAttack"), 5));
        Assert.False(Host.RunUntil(() => Bool(second, "AreaAttack"), 4));
        Pooly.Despawn(builder.transform);
        Pooly.Despawn(second.transform);

        // The dog's attack stops its agent, but no damage has landed yet when the bool is first
        // seen.
        int hp = Hero.health.hp;
        var dog = Spawn("ZombieDog", new Vector3(0, 0, 6));
        Assert.True(Host.RunUntil(() => Bool(dog, "Attack"), 4));
        Assert.Equal(0, dog.agent.speed);
        Assert.Equal(hp, Hero.health.hp);
    }

    [Fact]
    public void TheKamikazeAndTheTimeBombExplodeNextToTheHero()
    {
        EnterLevel();
        var kamikaze = Spawn("ZombieKamikaze", new Vector3(0, 0, 5));
        Assert.True(Host.RunUntil(() => !kamikaze.gameObject.activeSelf, 3));
        Assert.NotNull(GameObject.Find("ExplosionZombieDeath(Clone)"));
        Host.RunFrames(2);
        // The kamikaze takes 30 (100 to 70) and the time bomb 40 more (70 to 30); the bomb
        // switches to the Red material when it dies.
        Assert.Equal(70, Hero.health.hp);

        var bomb = Spawn("ZombieBomb", new Vector3(0, 0, 5));
        Assert.True(Until(bomb, "Death", 4));
        Assert.Equal("Red", bomb.GetComponent<TimeExplode>().mesh.material.name);
        Assert.True(Host.RunUntil(() => !bomb.gameObject.activeSelf, 3));
        Host.RunSeconds(0.2f);
        Assert.Equal(30, Hero.health.hp);
    }

    [Fact]
    public void AZombiesHealthBarAnimationsAndSoundsFollowItsHitsAndStates()
    {
        EnterLevel();
        var walker = Spawn("ZombieFast", new Vector3(0, 0, 20));
        var target = Spawn("Zombie", new Vector3(0, 0, 6));
        var crack = target.GetComponent<EnemyEventStart>().crack; // the rise clip's events show it, then hide it
        Host.RunFrame();
        Assert.True(crack.activeSelf);
        Host.RunSeconds(0.5f);
        Assert.True(Bool(walker, "Patrol"));
        // A patrolling walker plays at WalkSpeed 1 and uses a sound from soundsBasic.
        Assert.Equal(1, walker.enemyAnimator.animaZombie.GetFloat("WalkSpeed"), 3);
        Assert.Contains(walker.enemySound.aSource.lastPlayedShot, walker.enemySound.soundsBasic);

        // Fire is held for three frames and then released, which takes 12 off the target at z 6:
        // 100 to 88, so the health bar's x scale is 88/100 = 0.88.
        Rewired.ReInput.SetButton(0, "Fire", true);
        Host.RunFrames(3);
        Rewired.ReInput.SetButton(0, "Fire", false);
        Host.RunSeconds(0.5f);
        Assert.Equal(88, target.health.hp);
        Assert.Equal(0.88f, target.GetComponentInChildren<HealthBar>().liveBar.transform.localScale.x, 3);
        Assert.Contains(target.enemySound.aSource.lastPlayedShot, target.enemySound.soundsDamage);

        Host.PressKey(KeyCode.A);
        Host.RunSeconds(0.2f);
        // After the A key, a new runner at z 5 is expected to chase with explodeZombie set, with
        // its SpriteSelect follow point on the shot zombie, and by then the rise crack is hidden.
        var hunter = Spawn("ZombieFast", new Vector3(0, 0, 5));
        Assert.True(Until(hunter, "Chase", 1));
        Host.RunFrame();
        Assert.True(Bool(hunter, "Chase") && !Bool(hunter, "Patrol") && hunter.explodeZombie);
        Assert.Same(target.transform, hunter.GetComponent<SpriteSelect>()._followPoint);
        Assert.False(crack.activeSelf);
    }

    [Fact]
    public void ASurvivalZombieRollsItsTypeChasesAndStrikesTheHeroItHearsShowsItsHealthUnderTheBatAndReturnsToThePool()
    {
        Play(1);
        Move(new Vector3(44, 0, -8));
        Click("Canvas/OutroHUD/ZombieSurvival");
        var zombie = Find<ZombieManager>();
        // Each row is (minimum hp, maximum hp, scale) for one selectZombie value; with 2 the hp
        // must lie in 20 to 49 and the scale be 2. A selectZombie above 2 would throw here.
        var type = new[] { (5, 9, 1), (1, 2, 1), (20, 49, 2) }[zombie.selectZombie];
        Assert.InRange(zombie.hpZombie, type.Item1, type.Item2);
        Assert.Equal(zombie.hpZombie, zombie.hpZombieInicial);
        Assert.Equal(type.Item3, zombie.zombieObj.transform.localScale.x);

        Assert.True(Host.RunUntil(() => zombie.zombieAttacking, 6));
        // The zombie strikes from 0.9 to 1.1 m, and 1.6 s of attacking costs the hero 2 hp.
        Assert.InRange(Vector3.Distance(zombie.transform.position, Hero.transform.position), 0.9f, 1.1f);
        var hp = Hero.health.hp;
        Host.RunSeconds(1.6f);
        Assert.Equal(hp - 2, Hero.health.hp);
        Assert.Contains(zombie._animaZombie.currentState, zombie.attackAnimation);

        Click("Canvas/HUD/GameHud/Melee");
        Host.RunSeconds(0.6f);
        // A single melee swing takes exactly 1 hp off and shows the health bar.
        Assert.Equal(zombie.hpZombieInicial - 1, zombie.hpZombie);
        Assert.True(zombie.hpObj.activeSelf);
        Assert.Equal(zombie.hpZombie / zombie.hpZombieInicial, zombie.zombieHP._liveBar.transform.localScale.x, 3);
        // each swing dashes the hero 1.5 m on: a second lets the zombie (2 m/s) catch up, and the aim stick faces it for the next swing
        for (int i = 0; i < 50 && !zombie.deathZombie; i++)
        {
            Stick("Aim", zombie.transform.position - Hero.transform.position);
            Host.RunFrames(3);
            Stick("Aim", Vector3.zero);
            Click("Canvas/HUD/GameHud/Melee");
            Host.RunSeconds(1);
        }
        Assert.Contains(zombie._animaZombie.currentState, zombie.deathAnimation);
        hp = Hero.health.hp;
        // For ten seconds after its death the zombie doesn't hurt the hero, and it is deactivated;
        // the next survival click brings the same object back active with its collider on.
        Host.RunSeconds(10);
        Assert.Equal(hp, Hero.health.hp);
        Assert.False(zombie.gameObject.activeSelf);
        Click("Canvas/OutroHUD/ZombieSurvival");
        Assert.True(zombie.gameObject.activeSelf && zombie.boxCollider.enabled);
    }

    [Fact]
    public void TheArenaClosesBehindTheHeroSpawnsItsZombiesAndOpensItsGatesOnKillsAndOnThePadlock()
    {
        Play(1);
        var arrow = GameObject.Find("Arrow").GetComponent<DestroyCollider>();
        Move(arrow.transform.position);
        // Stepping on the arrow turns off the emission of its first particle system.
        Assert.False(arrow.particle[0].emission.enabled);
        // At x 32 the back gate plays its closing clip and the CloseGate object is gone.
        Move(new Vector3(32, 0, 0));
        Assert.Equal("anim_PortaoFechando", GameObject.Find("GateBack").GetComponent<Animator>().currentState);
        Assert.Null(GameObject.Find("CloseGate"));

        var gate = GameObject.Find("GateExit").GetComponent<Gate>();
        Assert.Equal("2", gate._textInfo.text);
        // At x 36 four runners spawn within six seconds, and the exit gate counts kills down from
        // 2: 1, then 0 and opening.
        Move(new Vector3(36, 0, 0));
        Assert.True(Host.RunUntil(() => Spawned().Length == 4, 6));
        Assert.Null(GameObject.Find("Arrow"));
        var zombies = Spawned();
        Assert.All(zombies, z => Assert.Equal("ZombieFast", z.zombieName));
        Kill(zombies[0]);
        Assert.Equal("1", gate._textInfo.text);
        Kill(zombies[1]);
        Assert.Equal("0", gate._textInfo.text);
        Assert.Equal("anim_PortaoAbrindo", gate.GetComponent<Animator>().currentState);

        var padlock = GameObject.Find("GatePadLock").GetComponent<Gate>();
        // 30 damage breaks the padlock: its collider goes off, the lock plays Broke, the gate
        // opens, and the padlock is hidden two seconds later.
        padlock.GetComponent<Health>().Damage(30, false, Hero);
        Host.RunSeconds(0.2f);
        Assert.False(padlock.colliderGate.enabled);
        Assert.Equal("Broke", padlock.animaLock.currentState);
        Assert.Equal("anim_PortaoAbrindo", padlock.GetComponent<Animator>().currentState);
        Host.RunSeconds(2);
        Assert.False(padlock.padLock.activeSelf);

        // More raises the count to 2, so the dog button must leave exactly two spawned zombies,
        // all dogs.
        Click("Canvas/OutroHUD/More");
        Assert.Equal("2", Shown("Canvas/OutroHUD/Count"));
        Click("Canvas/OutroHUD/ZombieDog");
        Assert.Equal(2, Spawned().Length);
        Assert.All(Spawned(), z => Assert.Equal("ZombieDog", z.zombieName));
    }

    [Fact]
    public void SurvivalWavesSpawnAtFreePointsCountTheirKillsAndStartTheNextWave()
    {
        Play(2);
        var ui = Find<WaveUI>();
        var spawner = Find<WaveSpawner>();
        Assert.Equal("1", ui.waveText.text);
        // tickNextWave matches the zombies a wave brings: 2 in wave 1 and 3 in wave 2.
        Assert.Equal(2, ui.tickNextWave);
        Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<StateControlEnemy>().Length == 2, 3));
        Move(spawner.currentSpawn.position);
        // detectSpawns is indexed like spawnsPoints, so the entry for the current spawn is found
        // by its index in spawnsPoints.
        Assert.True(spawner.detectSpawns[System.Array.IndexOf(spawner.spawnsPoints, spawner.currentSpawn)].freeSpawn);
        var taken = spawner.currentSpawn;

        foreach (var zombie in Object.FindObjectsOfType<StateControlEnemy>()) Kill(zombie);
        Host.RunSeconds(2.1f);
        Assert.NotNull(GameObject.Find("ExplosionZombieBlue(Clone)"));
        // The count stays at 2 just past the death delay and is 0 about a second later, when the
        // end-of-wave banner shows for around two seconds before wave 2 starts from a different
        // spawn point.
        Assert.Equal(2, ui.tickNextWave);
        Host.RunSeconds(1.1f);
        Assert.Equal(0, ui.tickNextWave);
        Assert.True(ui.uiEndWave.activeSelf);
        Host.RunSeconds(2.1f);
        Assert.False(ui.uiEndWave.activeSelf);
        Assert.Equal("2", ui.waveText.text);
        Assert.Equal(3, ui.tickNextWave);
        Assert.NotSame(taken, spawner.currentSpawn);
        Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<StateControlEnemy>().Length == 3, 4));
    }

    [Fact]
    public void SpikesFireAndTheBodyBuildersAreaAttackHurtTheHero()
    {
        Play(1);
        Move(GameObject.Find("Spikes").transform.position);
        // Spikes take 15 (100 to 85) and the fire 5 more (to 80).
        Assert.Equal(85, Hero.health.hp);
        var fire = GameObject.Find("Fire");
        Move(fire.transform.position + new Vector3(0, 0, -2));
        Host.ParticleCollision(fire.GetComponent<ParticleSystem>(), Hero.gameObject, Hero.transform.position + new Vector3(0, 1, 0.6f), Vector3.forward);
        Assert.Equal(80, Hero.health.hp);

        var builder = Spawn("BodyBuilderZombie", new Vector3(0, 0, 5));
        Assert.True(Until(builder, "Rest", 4));
        Host.RunSeconds(0.4f);
        // The dash costs 20 (80 to 60) and the area attack's explosion 15 (60 to 45).
        Assert.Equal(60, Hero.health.hp);
        Assert.True(Host.RunUntil(() => Bool(builder, "AreaAttack"), 5));
        Assert.True(Host.RunUntil(() => GameObject.Find("ExplosionAreaAttack(Clone)") != null, 2));
        Host.RunFrames(2);
        Assert.Equal(45, Hero.health.hp);
    }

    [Fact]
    public void SurvivalHandsTheHeroItsPistol()
    {
        Boot();
        // Whatever item is equipped in the menu just before, survival is expected to give the
        // pistol with this fixed skin id.
        PlayerData.Instance.EquipItem("5c0a1f0000000000c1000003", "5c1e5982cb8f66e6e12ec3c0");
        Host.RunFrames(5);
        Play(2);
        Host.RunSeconds(2);
        var weapon = Hero.weapon.weaponData;
        Assert.Equal("5c0a1f0000000000c1000001", weapon.id);
        Assert.Equal("5c0a1f0000000000d1000102", weapon.EquippedWeaponSkin);
        Assert.Equal("Pistol", weapon.WeaponName);
    }

    [Fact]
    public void TheArcadeSellsARandomWeaponForTheMatchsCoins()
    {
        Play(1);
        var bonus = Find<ArcadeBonus>();
        // The offered gun is the single active entry of gunsObj; its index picks the price in
        // gunsValue and the id in weaponID, and with no active entry FindIndex returns -1 and the
        // lookup throws.
        int gun = System.Array.FindIndex(bonus.gunsObj, g => g.activeSelf);
        int price = bonus.gunsValue[gun];
        Assert.Equal(price.ToString(), bonus.touchDebit.priceLabel.text);
        Assert.Equal(price, bonus.touchDebit.debit);
        // Each zombie is killed 0.3 m from the hero, and every kill adds one coin, making 4.
        for (int i = 0; i < 4; i++)
        {
            var zombie = Spawn("ZombieFast", new Vector3(0, 0, 0.3f));
            Host.RunFrame();
            Kill(zombie);
            Host.RunFrames(3);
        }
        Assert.Equal(4, Hud.coinManager.currentCoin);

        Move(bonus.transform.position);
        Host.RunSeconds(2);
        Assert.Equal(bonus.weaponID[gun], Hero.weapon.weaponData.id);
        // Two seconds on the bonus pay the price out of the match's coins, swap in the gun, clear
        // the debit to 0 and hide the bonus.
        Assert.Equal(4 - price, Hud.coinManager.currentCoin);
        Assert.Equal(0, bonus.touchDebit.debit);
        Assert.False(bonus.gameObject.activeSelf);
        Assert.True(Hero.CharControler.activeChar);
    }
}
