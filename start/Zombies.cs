using System.Collections.Generic;
using Ez.Pooly;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the zombies, as the game's assets hold them: the shared state assets made
/// of the game's actions and decisions, one pooled prefab per kind of zombie (state controller,
/// stats, animator, sounds, health), their projectiles, worms and effects, and the level layout
/// they play in (waypoints, spawn triggers, gates, traps, waves, survival and arcade). Only layout;
/// the game's classes do the work.
/// </summary>
public static class Zombies
{
    /// <summary>The state names EnemyAnimator and TimeExplode compare with, in the controller's order.</summary>
    public static readonly string[] StateNames = { "Start", "Idle", "Patrol", "Investigate", "Chase", "NotFound", "Listen" };

    /// <summary>The stats asset of each kind, by prefab name (survival scales and resets them).</summary>
    public static Dictionary<string, EnemyStats> Stats;

    static StateEnemy remain;
    static DecisionEnemy dead, look, listen, heard, start, goIdle, goPatrol, backToPatrol, chaseFailed, gaveUp;
    static EnemyAction chase, attack;

    public static void Register()
    {
        Stats = new Dictionary<string, EnemyStats>();
        remain = new StateEnemy { name = "Remain" };
        int player = 1 << LayerMask.NameToLayer("Player");
        dead = new DeathDecision();
        look = new LookDecisionEnemy { mask = player };
        listen = new ListenDecisionEnemy();
        heard = new PlayerNotFound { timeAnimation = 1, playerFound = true };
        start = new StartDecision();
        goIdle = new GoToIdle();
        goPatrol = new GoToPatrol();
        backToPatrol = new BackToPatrolDecisionEnemy();
        chaseFailed = new ChaseFailedDecision();
        gaveUp = new PlayerNotFound { timeAnimation = 2 };
        chase = new ChaseActionEnemy();
        attack = new AttackActionEnemy { delayAttack = 0.5f };
        Worm();
        Ball();
        Coin();
        foreach (var fx in new[] { "ExplosionZombieBlue", "ExplosionZombiePurple", "ExplosionZombieRed", "ExplosionZombiePink", "ExplosionZombieFat", "ExplosionZombieDeath" })
            Effect(fx, 0, 0, true);
        Effect("ExplosionZombieHead", 0, 0);
        Effect("ExplosionAreaAttack", 15, 3);
        Effect("Explosion", 30, 2.5f);
        Barrel();
        var patrol = new PatrolActionEnemy();
        var death = new DeathAction();

        // The plain zombie stays in its first state (StartDecision) until it sees or hears the hero.
        Kind("Zombie", "Zombie", Stat("Zombie", 100, 10, 1, 2, 2, 8, 10, 1), Brain(patrol, death, chase, attack), 0, 0);
        Kind("ZombieFast", "ZombieFast", Stat("ZombieFast", 60, 10, 3, 4, 2, 6, 10, 1), Brain(patrol, death, new FindHero { mask = player }, chase, attack), 1, 1);

        // The slow zombie guards its spot (idleOrPatrol 1) and grabs the hero instead of striking.
        var slow = Brain(patrol, death, chase);
        var holding = State("Holding");
        holding.transitions = new[] { To(dead, slow[7]), To(new HoldingDecision { holdingTime = 2 }, slow[5]) };
        Add(ref slow[4].transitions, To(new HoldDecision(), holding));
        Kind("ZombieSlow", "ZombieSlow", Stat("ZombieSlow", 150, 10, 1, 1.5f, 2, 6, 10, 1, 1), Append(slow, holding), 1, 0.5f);

        Kind("FatZombie", "FatZombie", Stat("FatZombie", 200, 15, 1, 1.5f, 2, 6, 10, 2), Brain(patrol, new DeathAction { onFatWorm = true }, chase, attack), 1, 0.5f, Vomit);

        // The body builder aims, dashes at the hero's last spot, then rests with an area attack.
        var bb = Brain(patrol, death, chase);
        var analyze = State("Analyze", new AnalyzeAction { dashSpeed = 8, followspeed = 5 }, new AttackActionBodyBuilder { delayAttack = 0.3f });
        var rest = State("Rest");
        analyze.transitions = new[] { To(dead, bb[7]), To(new AnalyzeDecision(), rest) };
        rest.transitions = new[] { To(dead, bb[7]), To(new RestDecision { restTime = 5 }, bb[4]) };
        Add(ref bb[4].transitions, To(new PerceiveDecision { closeOrFar = true }, analyze));
        Kind("BodyBuilderZombie", "BodyBuilder", Stat("BodyBuilderZombie", 250, 20, 1.5f, 2, 2.5f, 6, 10, 1.5f), Append(bb, analyze, rest), 1, 0.5f);

        Kind("ZombieThrower", "ZombieThrower", Stat("ZombieThrower", 80, 10, 1.5f, 2, 6, 8, 10, 2), Brain(patrol, death, chase, new AttackActionThrow()), 1, 0.5f, Thrower);
        Kind("ZombieKamikaze", "ZombieKamikaze", Stat("ZombieKamikaze", 40, 0, 2, 3, 1.5f, 8, 10, 1), Brain(patrol, death, new ChaseKamikazeAction { multiplySpeed = 2 }), 1, 0);
        Kind("ZombieBomb", "ZombieBomb", Stat("ZombieBomb", 80, 10, 2, 3, 2, 8, 10, 1), Brain(patrol, new DeathAction { onFatExplode = true }, chase), 1, 0, Bomb);
        Kind("ZombieDog", "ZombieDog", Stat("ZombieDog", 50, 0, 4, 5, 1.5f, 8, 12, 1), Brain(new PatrolSegwayAction(), death, chase, new AttackDogAction()), 1, 0.5f);
        Effect("Blood_Green1", 0, 0);
        Survivor();

    }

    static EnemyStats Stat(string name, int hp, int damage, float minSpeed, float maxSpeed, float eye, float sight, float ear, float attackRate, int idleOrPatrol = 0)
    {
        return Stats[name] = new EnemyStats
        {
            name = name, startHP = hp, hp = hp, minSpeed = minSpeed, maxSpeed = maxSpeed, prioridadeMin = 40, prioridadeMax = 60,
            damage = damage, idleOrPatrol = idleOrPatrol, attackRate = attackRate, serchingTime = 3, idleTime = 3, idleSoundTime = 5,
            lookEyeRange = eye, lookRange = sight, lookEarRange = ear, deathTime = 2
        };
    }

    static StateEnemy State(string name, params EnemyAction[] actions)
    {
        return new StateEnemy { name = name, actions = actions, transitions = new TransitionEnemy[0] };
    }

    static TransitionEnemy To(DecisionEnemy decision, StateEnemy state)
    {
        return new TransitionEnemy { decision = decision, trueState = state, falseState = remain };
    }

    static void Add(ref TransitionEnemy[] transitions, TransitionEnemy transition)
    {
        var list = new List<TransitionEnemy>(transitions) { transition };
        transitions = list.ToArray();
    }

    static StateEnemy[] Append(StateEnemy[] states, params StateEnemy[] more)
    {
        var list = new List<StateEnemy>(states);
        list.AddRange(more);
        return list.ToArray();
    }

    /// <summary>
    /// The states in the controller's order (Start, Idle, Patrol, Investigate, Chase, NotFound,
    /// Listen, Death): patrol or idle until the hero is heard (listen, then investigate) or seen
    /// (chase and attack), give up when it is lost, die from any state.
    /// </summary>
    static StateEnemy[] Brain(EnemyAction patrol, EnemyAction death, params EnemyAction[] chasing)
    {
        var s = new[] { State("Start"), State("Idle", new IdleActionEnemy()), State("Patrol", patrol), State("Investigate", new InvestigateActionEnemy()),
            State("Chase", chasing), State("NotFound"), State("Listen"), State("Death", death) };
        s[0].transitions = new[] { To(dead, s[7]), To(start, s[2]), To(look, s[4]), To(listen, s[6]) };
        s[1].transitions = new[] { To(dead, s[7]), To(look, s[4]), To(listen, s[6]), To(goPatrol, s[2]) };
        s[2].transitions = new[] { To(dead, s[7]), To(look, s[4]), To(listen, s[6]), To(goIdle, s[1]) };
        s[3].transitions = new[] { To(dead, s[7]), To(look, s[4]), To(backToPatrol, s[5]) };
        s[4].transitions = new[] { To(dead, s[7]), To(chaseFailed, s[5]) };
        s[5].transitions = new[] { To(dead, s[7]), To(gaveUp, s[2]) };
        s[6].transitions = new[] { To(dead, s[7]), To(look, s[4]), To(heard, s[3]) };
        return s;
    }

    /// <summary>
    /// A pooled zombie of that name: body, health, hit detection, knockback, animator, sounds,
    /// health bar and target marker, run by a state controller starting in the first state.
    /// </summary>
    static GameObject Kind(string name, string zombieName, EnemyStats stats, StateEnemy[] states, int startedState, float coinChance, System.Action<GameObject> extra = null)
    {
        return Host.Prefab(name, () =>
        {
            var go = new GameObject(name) { tag = "Zombie", layer = LayerMask.NameToLayer("Zombie") };
            var t = go.transform;
            go.AddComponent<PhotonView>();
            go.AddComponent<NavMeshAgent>().stoppingDistance = 1;
            var box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(1, 2, 1);
            var health = go.AddComponent<Health>();
            var detect = go.AddComponent<BulletDetect>();
            detect.myTeam = 1;
            detect.teamImmunity = new[] { 1 };
            detect.zombieName = zombieName;
            go.AddComponent<KnockbackAction>().addForce = 0.2f;

            // The animator sits on the root, so animation events reach the root's components.
            var animator = go.AddComponent<Animator>();
            var modelObj = Hero.Child("Model", t, Vector3.zero);
            modelObj.AddComponent<ShuffleAnimation>().animator = animator;
            var look = go.AddComponent<DamageMaterial>();
            look.skinnedMesh = modelObj.AddComponent<SkinnedMeshRenderer>();
            look.matSkin = Resources.Load<Material>(name + "/Skin");
            look.matDamage = Resources.Load<Material>(name + "/Damage");

            var control = go.AddComponent<StateControlEnemy>();
            control.stateNames = StateNames;
            control.states = states;
            control.currentState = states[0];
            control.remainState = remain;
            control.enemyStats = stats;
            control.zombieName = zombieName;
            control.whichStartedState = startedState;
            control.eye = Hero.Child("Eye", t, new Vector3(0, 1, 0)).transform;
            control.smokeDeathPivot = Hero.Child("SmokePivot", t, Vector3.zero).transform;
            var anim = go.AddComponent<EnemyAnimator>();
            anim.animaZombie = animator;
            anim.animationParametersBools = new[] { "Attack", "Damage", "Death" };
            anim.animationParametersInt = new[] { "WhichDeath", "WhichAttack" };
            anim.delayAnimationAttack = 1;
            var sound = go.AddComponent<EnemySoundControl>();
            sound.aSource = go.GetComponent<AudioSource>();
            sound.soundsBasic = Clips(name, "Basic");
            sound.soundsAttack = Clips(name, "Attack");
            sound.soundsDeath = Clips(name, "Death");
            sound.soundsDamage = Clips(name, "Damage");
            sound.minVolume = sound.minPitch = 0.8f;
            sound.maxVolume = sound.maxPitch = 1.2f;
            sound.playSoundDelay = 3;
            go.AddComponent<EnemyEventStart>().crack = Hero.Child("Crack", t, Vector3.zero, false);
            Hero.Clip(go, "Rise", ("EnabledCrack", 0), ("DisableCrack", 1));

            var bar = Hero.Child("HealthBar", t, new Vector3(0, 2.3f, 0)).AddComponent<HealthBar>();
            bar.liveBarObj = bar.gameObject;
            bar.liveBar = Hero.Child("Bar", bar.transform, Vector3.zero);
            bar.showHPBarTime = 2;
            if (coinChance > 0)
            {
                var drop = go.AddComponent<DropItem>();
                drop.chanceCoinDrop = coinChance;
                drop.coin = Resources.Load<GameObject>("Coin");
                drop.coinSpawn = Hero.Child("CoinSpawn", t, Vector3.zero).transform;
                go.AddComponent<SpriteSelect>();
            }

            Hero.Child("Select", t, Vector3.zero).AddComponent<PlayerSelect>().selectObj = Hero.Child("Marker", t, Vector3.zero, false);
            Host.Set(Hero.Child("DamageText", t, new Vector3(0, 2, 0)).AddComponent<DamageText>(), "health", health);
            if (extra != null) extra(go);
            return go;
        });
    }

    /// <summary>
    /// The survival prototype's pooled zombie, run by its ZombieManager: a trigger body that hears
    /// the hero's noise and stops touching it, a model scaled by its rolled type, the attack object
    /// that hurts the hero it touches, and the ZombieHP bar shown on hits.
    /// </summary>
    static void Survivor()
    {
        Host.Prefab("ZombieSurvival", () =>
        {
            var go = new GameObject("ZombieSurvival");
            var t = go.transform;
            go.AddComponent<NavMeshAgent>().stoppingDistance = 1;
            var zombie = go.AddComponent<ZombieManager>();
            zombie.boxCollider = go.AddComponent<BoxCollider>();
            zombie.boxCollider.isTrigger = true;
            zombie.boxCollider.center = new Vector3(0, 1, 0);
            zombie.boxCollider.size = new Vector3(1.2f, 2, 1.2f);
            zombie._animaZombie = go.AddComponent<Animator>();
            zombie.zombieObj = Hero.Child("Model", t, Vector3.zero);
            zombie.body = zombie.zombieObj.AddComponent<SkinnedMeshRenderer>();
            zombie.basicZombieTextures = new[] { Resources.Load<Texture>("ZombieSurvival/Skin01"), Resources.Load<Texture>("ZombieSurvival/Skin02") };
            zombie.idleAnimation = new[] { "Idle" };
            zombie.walkAnimation = new[] { "Walk01", "Walk02" };
            zombie.attackAnimation = new[] { "Attack01", "Attack02" };
            zombie.damageAnimation = new[] { "Damage01", "Damage02" };
            zombie.deathAnimation = new[] { "Death01", "Death02" };
            zombie.speedZombie = 2;
            zombie.delayAttacking = 1.5f;
            zombie.zombieAttackObj = Hero.Child("Attack", t, new Vector3(0, 1, 0.5f), false);
            var reach = zombie.zombieAttackObj.AddComponent<SphereCollider>();
            reach.isTrigger = true;
            reach.radius = 1;
            zombie.zombieAttackObj.AddComponent<TrapHit>().valorDamage = 2;
            zombie.zombieColliderSelect = Hero.Child("Select", t, Vector3.zero, false);
            zombie.hpObj = Hero.Child("HP", t, new Vector3(0, 2.3f, 0), false);
            var bar = zombie.zombieHP = zombie.hpObj.AddComponent<ZombieHP>();
            bar.zombieManager = zombie;
            bar._liveBar = Hero.Child("Bar", zombie.hpObj.transform, Vector3.zero);
            return go;
        });
    }

    static AudioClip[] Clips(string zombie, string kind)
    {
        return new[] { Resources.Load<AudioClip>("Sounds/" + zombie + "/" + kind + "01"), Resources.Load<AudioClip>("Sounds/" + zombie + "/" + kind + "02") };
    }

    /// <summary>The fat zombie's vomit: a particle stream that hurts the hero it touches, started by its attack's animation event.</summary>
    static void Vomit(GameObject go)
    {
        var vomit = go.AddComponent<VomitingAction>();
        vomit.particule = Hero.Child("Vomit", go.transform, new Vector3(0, 1.5f, 0.5f), false);
        vomit.system = vomit.particule.AddComponent<ParticleSystem>();
        vomit.particule.AddComponent<ParticleCollisionDamage>().damage = 5;
        Hero.Clip(go, "Attack", ("StartVomiting", 0.3f));
    }

    /// <summary>The thrower's held ball and its muzzle; its attack's animation events show it and throw it.</summary>
    static void Thrower(GameObject go)
    {
        var ball = go.AddComponent<EnemyEventBall>();
        ball.ballThrow = Hero.Child("Ball", go.transform, new Vector3(0.4f, 2, 0), false);
        ball.Muzzle = Hero.Child("Muzzle", go.transform, new Vector3(0, 1.5f, 0.8f)).transform;
        ball.ballThrowPrefab = Resources.Load<GameObject>("ZombieBall");
        ball.damage = 12;
        ball.speed = 25;
        ball.range = 30;
        Hero.Clip(go, "Attack", ("CreateBall", 0.2f), ("RemoveBall", 0.6f));
    }

    /// <summary>The time bomb strapped to the zombie, blinking red while the fuse burns.</summary>
    static void Bomb(GameObject go)
    {
        var bomb = go.AddComponent<TimeExplode>();
        bomb.timeExplode = 3;
        bomb.mesh = Hero.Child("Bomb", go.transform, new Vector3(0, 1.2f, -0.3f)).AddComponent<MeshRenderer>();
        bomb.normal = Resources.Load<Material>("ZombieBomb/Normal");
        bomb.red = Resources.Load<Material>("ZombieBomb/Red");
    }

    /// <summary>The worm a fat zombie splits into: crawls to the hero, clings to a worm point and bites.</summary>
    static void Worm()
    {
        Host.Prefab("Worm", () =>
        {
            var go = new GameObject("Worm");
            var worm = go.AddComponent<WormControl>();
            worm.minSpeed = 2;
            worm.maxSpeed = 3;
            worm.delayAttack = 1;
            worm.animaWorm = go.AddComponent<Animator>();
            worm.agent = go.AddComponent<NavMeshAgent>();
            worm.boxCollider = go.AddComponent<BoxCollider>();
            worm.boxCollider.size = new Vector3(0.5f, 0.5f, 0.5f);
            worm.shadowmSprite = Hero.Child("Shadow", go.transform, Vector3.zero);
            go.AddComponent<Health>().maxHP = 1;
            return go;
        });
    }

    /// <summary>The thrower's ball: a pooled zombie-team bullet.</summary>
    static void Ball()
    {
        Hero.Bullet("ZombieBall", false).GetComponent<BulletManager>().team = 1;
    }

    /// <summary>The coin a zombie may drop; the hero picks it up by touching it.</summary>
    static void Coin()
    {
        Host.Prefab("Coin", () =>
        {
            var go = new GameObject("Coin");
            go.AddComponent<PhotonView>();
            var shape = go.AddComponent<SphereCollider>();
            shape.isTrigger = true;
            shape.radius = 0.5f;
            go.AddComponent<PickupCoin>().value = 1;
            go.GetComponent<PickupCoin>().PickupOnTrigger = true;
            return go;
        });
    }

    /// <summary>
    /// A pooled effect; with damage, a blast that hurts the hero entering it, gone after a second;
    /// a zombie's death effect reports the kill once it is gone.
    /// </summary>
    static void Effect(string name, int damage, float radius, bool kill = false)
    {
        Host.Prefab(name, () =>
        {
            var go = new GameObject(name) { tag = name == "Explosion" ? "Explosion" : "Untagged" };
            if (kill) go.AddComponent<DespawnTrigger>().delayStart = 1;
            go.AddComponent<DisableParticles>().particle = new[] { go.AddComponent<ParticleSystem>() };
            if (damage > 0)
            {
                var shape = go.AddComponent<SphereCollider>();
                shape.isTrigger = true;
                shape.radius = radius;
                go.AddComponent<AreaExplosion>().damage = damage;
                go.AddComponent<Delete>().timeDestroy = 1;
            }
            return go;
        });
    }

    /// <summary>The bomb's blast: damages everything with hit detection around it.</summary>
    static void Barrel()
    {
        Host.Prefab("ExplosionBarrel", () =>
        {
            var go = new GameObject("ExplosionBarrel");
            var blast = go.AddComponent<ExplosionManager>();
            blast.publicDamage = 40;
            blast.isNeutral = true;
            blast.layer = (1 << LayerMask.NameToLayer("Player")) | (1 << LayerMask.NameToLayer("Zombie"));
            blast.sphereCollider = go.AddComponent<SphereCollider>();
            blast.sphereCollider.isTrigger = true;
            blast.sphereCollider.radius = 3;
            blast.aSource = go.AddComponent<AudioSource>();
            go.AddComponent<Delete>().timeDestroy = 1;
            return go;
        });
    }

    /// <summary>
    /// A level's zombie layout: waypoints and the stats reset in every level; the arena (spawn
    /// trigger, gates, traps, arcade, test panel) in the second level; survival waves and the
    /// survival weapon in the third.
    /// </summary>
    public static void Layout(Transform canvas)
    {
        foreach (var at in new[] { new Vector3(-8, 0, 14), new Vector3(8, 0, 14), new Vector3(8, 0, 26), new Vector3(-8, 0, 26) })
            Point("WayPoint", at).gameObject.AddComponent<WayPoints>();
        new GameObject("ResetZombieStats").AddComponent<ResetZombieStats>().enemyStats = new List<EnemyStats>(Stats.Values).ToArray();
        var level = SceneManager.GetActiveScene().name;
        if (level == Level.Names[1]) Arena(canvas);
        if (level == Level.Names[2]) Survival(canvas);
    }

    static Transform Point(string name, Vector3 at)
    {
        var t = new GameObject(name).transform;
        t.position = at;
        return t;
    }

    static GameObject Trigger(string name, Vector3 at, Vector3 size)
    {
        var box = Point(name, at).gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        return box.gameObject;
    }

    static Button Tap(string name, Transform parent, UnityEngine.Events.UnityAction action)
    {
        var button = Scenes.Panel(name, parent).AddComponent<Button>();
        button.onClick.AddListener(action);
        return button;
    }

    /// <summary>
    /// The arena east of the start: an arrow, a gate closing behind the hero, a spawn trigger whose
    /// kills open the exit gate, a padlocked side gate; spike and fire traps to the west, the
    /// arcade to the south, the zombie test panel on the HUD.
    /// </summary>
    static void Arena(Transform canvas)
    {
        var arrow = Trigger("Arrow", new Vector3(26, 0, 0), new Vector3(2, 4, 2)).AddComponent<DestroyCollider>();
        arrow.particle = new[] { arrow.gameObject.AddComponent<ParticleSystem>() };
        arrow.audioArrow = Resources.Load<AudioClip>("Sounds/sound_arrow");
        arrow.delayTime = 1;
        var close = Trigger("CloseGate", new Vector3(32, 0, 0), new Vector3(2, 4, 8)).AddComponent<CloseGate>();
        close.anima = Point("GateBack", new Vector3(29, 0, 0)).gameObject.AddComponent<Animator>();

        var spawner = Point("ZombieSpawner", new Vector3(46, 0, 0)).gameObject.AddComponent<PoolySpawner>();
        spawner.items = new List<string> { "ZombieFast" };
        spawner.spawnCount = 4;
        spawner.spawnPoints = new[] { Point("SpawnA", new Vector3(46, 0, -4)), Point("SpawnB", new Vector3(46, 0, 4)) };
        var exit = Point("GateExit", new Vector3(50, 0, 0)).gameObject;
        exit.AddComponent<Animator>();
        var gate = exit.AddComponent<Gate>();
        gate.gateEvent = true;
        gate.ps = spawner;
        gate._textInfo = Hero.Child("Count", exit.transform, new Vector3(0, 3, 0)).AddComponent<TMPro.TextMeshPro>();
        gate.soundOpenGate = Resources.Load<AudioClip>("Sounds/sound_openGate");
        var trigger = Trigger("SpawnTrigger", new Vector3(36, 0, 0), new Vector3(2, 4, 8)).AddComponent<SpawnTrigger>();
        trigger.poolySpawner = spawner;
        trigger.delayStart = 0.5f;
        trigger.spawnInterval = 1;
        trigger.onGate = true;
        trigger.gate = gate;

        var side = Point("GatePadLock", new Vector3(40, 0, 10)).gameObject;
        side.AddComponent<Animator>();
        var wall = side.AddComponent<BoxCollider>();
        wall.size = new Vector3(6, 4, 1);
        side.AddComponent<Health>().maxHP = 30;
        var detect = side.AddComponent<BulletDetect>();
        detect.myTeam = 1;
        detect.teamImmunity = new[] { 1 };
        var padlock = side.AddComponent<Gate>();
        padlock.gateLock = true;
        padlock.colliderGate = wall;
        padlock.padLock = Hero.Child("PadLock", side.transform, new Vector3(0, 1, -0.6f));
        padlock.animaLock = padlock.padLock.AddComponent<Animator>();
        padlock.indicator = Hero.Child("Indicator", side.transform, new Vector3(0, 3, 0));
        padlock.aSource = side.AddComponent<AudioSource>();
        padlock.soundName = "sound_atiraCadeado";

        Trigger("Spikes", new Vector3(-8, 0, -8), new Vector3(2, 1, 2)).AddComponent<TrapHit>().valorDamage = 15;
        var fire = Point("Fire", new Vector3(-8, 0, 8)).gameObject;
        fire.AddComponent<ParticleSystem>();
        fire.AddComponent<ParticleCollisionDamage>().damage = 5;

        Arcade();

        var outro = Scenes.Panel("OutroHUD", canvas).AddComponent<OutroHUD>();
        outro.refPointZombietest = Point("ZombieTestPoint", new Vector3(44, 0, 0));
        outro.quantosZombies = 1;
        outro.textoQuantosZombies = Scenes.Label("Count", outro.transform);
        Tap("More", outro.transform, outro.BotaoMaisZombies);
        Tap("Less", outro.transform, outro.BotaoMenosZombies);
        foreach (var kind in Stats.Keys)
        {
            var name = kind;
            Tap(name, outro.transform, () => outro.BotaoTrocaZombie(name));
        }
        Tap("ZombieSurvival", outro.transform, () => outro.BotaoTrocaZombie("ZombieSurvival"));
    }

    /// <summary>An arcade selling a random weapon for the match's coins, swapped in when the hero touches it.</summary>
    static void Arcade()
    {
        var arcade = Trigger("Arcade", new Vector3(0, 0, -8), new Vector3(2, 3, 2));
        arcade.AddComponent<PhotonView>();
        var debit = arcade.AddComponent<TouchDebitCoin>();
        debit.priceLabel = Hero.Child("Price", arcade.transform, new Vector3(0, 3, 0)).AddComponent<TMPro.TextMeshPro>();
        var bonus = arcade.AddComponent<ArcadeBonus>();
        bonus.objArcade = arcade;
        bonus.effectsObj = Hero.Child("Effects", arcade.transform, Vector3.zero, false);
        bonus.touchDebit = debit;
        bonus.gunsObj = new[] { Hero.Child("Shotgun", arcade.transform, Vector3.up), Hero.Child("Rifle", arcade.transform, Vector3.up), Hero.Child("Pistol", arcade.transform, Vector3.up) };
        bonus.gunsValue = new[] { 3, 4, 2 };
        bonus.weaponID = new[] { "5c0a1f0000000000c1000002", "5c0a1f0000000000c1000003", "5c0a1f0000000000c1000001" };
        bonus.skinShotgun = new[] { "5c0a1f0000000000d1000201", "5c0a1f0000000000d1000202", "5c0a1f0000000000d1000203" };
        bonus.skinAssault = new[] { "5c0a1f0000000000d1000301", "5c0a1f0000000000d1000302", "5c0a1f0000000000d1000303" };
        bonus.skinRifle = bonus.skinAssault;
        bonus.skinPistol = new[] { "5c0a1f0000000000d1000101", "5c0a1f0000000000d1000102", "5c0a1f0000000000d1000103" };
        bonus.skinBazooka = bonus.skinGrenade = bonus.skinMinigun = new string[0];
    }

    /// <summary>
    /// Survival: waves of zombies at the spawn points the hero is not standing on, the wave panel
    /// on the HUD and the survival pistol.
    /// </summary>
    static void Survival(Transform canvas)
    {
        var hud = canvas.GetComponentInChildren<HudManager>();
        var waves = new GameObject("WaveSpawner").AddComponent<WaveSpawner>();
        waves.spawnsPoints = new[] { Point("Spawn0", new Vector3(15, 0, 0)), Point("Spawn1", new Vector3(-15, 0, 0)), Point("Spawn2", new Vector3(0, 0, 15)) };
        waves.detectSpawns = new DetectSpawn[waves.spawnsPoints.Length];
        for (int i = 0; i < waves.spawnsPoints.Length; i++)
            waves.detectSpawns[i] = Trigger("DetectSpawn" + i, waves.spawnsPoints[i].position, new Vector3(4, 4, 4)).AddComponent<DetectSpawn>();
        waves.spawnsFree = new List<Transform>();
        waves.enemyStats = new[] { Stats["Zombie"] };
        waves.waves = new[]
        {
            new Wave { enemies = new[] { Wave.Type.Zombie, Wave.Type.Zombie }, delayNextEnemy = 1 },
            new Wave { enemies = new[] { Wave.Type.Zombie, Wave.Type.Zombie, Wave.Type.Zombie }, delayNextEnemy = 1 },
        };
        waves.numberWave = 1;

        var ui = Scenes.Panel("Wave", hud.gameHud.transform).AddComponent<WaveUI>();
        ui.waveText = Scenes.Label("Number", ui.transform);
        ui.uiEndWave = Scenes.Panel("EndWave", ui.transform, false);
        ui.delayNextWave = 2;

        var survival = new GameObject("SurvivalMode").AddComponent<SurvivalMode>();
        survival.hudManager = hud;
        survival.pistolID = "5c0a1f0000000000c1000001";
        survival.skinPistolID = "5c0a1f0000000000d1000102";

    }

    /// <summary>The hero's anchor the grabbing zombies hold on to, and the noise the survival zombies hear.</summary>
    public static void Anchor(CharControler control)
    {
        control.zombieAnchor = Hero.Child("ZombieAnchor", control.transform, new Vector3(0, 0, -0.6f)).transform;
        var noise = Hero.Child("PlayerSound", control.transform, Vector3.zero).AddComponent<SphereCollider>();
        noise.tag = "PlayerSound";
        noise.isTrigger = true;
        noise.radius = 10;
    }

    /// <summary>The hero's bat: its swing hits the survival zombies it reaches.</summary>
    public static void Bat(GameObject bat)
    {
        bat.tag = "MeleeHit";
        var reach = bat.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 0.3f;
    }
}
