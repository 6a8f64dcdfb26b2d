using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the abilities: the HUD's special, ultimate and dash buttons, the level's
/// grass and buff zones, each hero's ultimate (its body's buff and ultimate component), each
/// weapon skin's special buff, the turrets those place and the grenade, missile and explosion
/// they pool. Only layout; the game's classes do the work.
/// </summary>
public static class Abilities
{
    /// <summary>Each weapon skin's special by "skin_name" (the HUD's "Ultimate" button starts it).</summary>
    static readonly Dictionary<string, string> Specials = new Dictionary<string, string>
    {
        { "Pistol_Default", "Special_Turret" }, { "Pistol_Gold", "Special_DoubleTap" }, { "Pistol_Camo", "Special_Mine" },
        { "Shotgun_Default", "Special_GrenadeTurret" }, { "Shotgun_Rust", "Special_AutoTurret" }, { "Shotgun_Dragon", "Special_Airstrike" },
        { "Rifle_Default", "Special_Turret" }, { "Rifle_Desert", "Special_DoubleTap" }, { "Rifle_Neon", "Special_Airstrike" },
    };

    /// <summary>The pooled effects, projectiles, turrets and buffs, before the hero's bodies and guns take theirs.</summary>
    public static void Register()
    {
        Effect("HealFX");
        Effect("TurretSmoke");
        Explosion();
        Grenade();
        Missile();
        Host.Prefab("TurretPool", () => Level.Pool("TurretPool", "Explosion", "Grenade", "Missile", "TurretSmoke"));

        Buff<BuffChangeWeaponStats>("Ultimate_Jack", BuffType.CHANGE_WEAPON_STATS, 1, 8, 0).statsModifiers =
            new[] { new WeaponStatsModifiers { weaponStat = WeaponStatsModifiers.WeaponStats.DAMAGE, multiplier = 2 } };
        Buff<BuffStealth>("Ultimate_Rose", BuffType.STEALTH, 2, 8, 1).timeToGetInvisible = 1;
        Buff<BuffCharStats>("Ultimate_Brutus", BuffType.CHAR_STATS, 3, 8, 2).statsModifiers =
            new[] { new CharStatsModifiers { charStat = CharStatsModifiers.CharStatsType.RESISTENCE, valueIncrease = -1 } };

        Buff<BuffChangeWeaponStats>("Special_DoubleTap", BuffType.CHANGE_WEAPON_STATS, 4, 6, 3).statsModifiers =
            new[] { new WeaponStatsModifiers { weaponStat = WeaponStatsModifiers.WeaponStats.FIRERATE, multiplier = 2 } };
        Place("Special_Turret", 5, 10, Turret("Turret", true, go => Gun(go, "Bullet_Pistol", 25, false)));
        Place("Special_GrenadeTurret", 6, 10, Turret("TurretGrenade", true, go => Gun(go, "Grenade", 30, false)));
        Place("Special_AutoTurret", 7, 10, Turret("TurretAuto", true, go => Gun(go, "Bullet_Shotgun", 20, true)));
        Place("Special_Mine", 8, 3, Turret("TurretMine", true, Mine));
        Place("Special_Airstrike", 9, 4, Turret("TurretAirstrike", false, Airstrike));

        Buff<BuffStealth>("Buff_Grass", BuffType.STEALTH, 10, 600, -1).timeToGetInvisible = 1;
        Regeneration("Buff_Heal", 11, 4, BuffRegeneration.RegenerationType.HEALTH, 10, 1);
        Regeneration("Buff_Acid", 12, 5, BuffRegeneration.RegenerationType.DAMAGE, 5, 0.5f);
    }

    /// <summary>The HUD's ability buttons: the special charges first, the ultimate by kills; the dash bar is the dash button.</summary>
    public static void Buttons(SpecialUI special)
    {
        special.buttonSpecial.onClick.AddListener(special.InokeSpecial);
        special.buttonSpecial.interactable = false;
        special.buttonUltimate.onClick.AddListener(special.InokeUltimate);
        special.buttonUltimate.interactable = false;
        special.reloadDashFeedback.gameObject.AddComponent<Button>().onClick.AddListener(special.ButtonDash);
        special.specialIconChanger = Icon("SpecialIcon", special.buttonSpecial.transform);
        special.ultimateIconChanger = Icon("UltimateIcon", special.buttonUltimate.transform);
    }

    static IconChanger Icon(string name, Transform parent)
    {
        var icon = Scenes.Panel(name, parent).AddComponent<IconChanger>();
        icon.icon = icon.gameObject.AddComponent<Image>();
        icon.iconStructs = new InterfaceIconStruct[0];
        return icon;
    }

    /// <summary>The level's zones: grass behind the spawn point, a healing and an acid pool to its sides.</summary>
    public static void Zones()
    {
        Zone(typeof(StealthGrassZone), "Grass", new Vector3(0, 0, -10), "Buff_Grass");
        Zone(typeof(ZoneBuff), "HealZone", new Vector3(10, 0, 0), "Buff_Heal");
        Zone(typeof(ZoneBuff), "AcidZone", new Vector3(-10, 0, 0), "Buff_Acid");
    }

    static void Zone(System.Type kind, string name, Vector3 position, string buff)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        var area = go.AddComponent<BoxCollider>();
        area.isTrigger = true;
        area.enabled = false;
        area.center = new Vector3(0, 1, 0);
        area.size = new Vector3(4, 2, 4);
        var zone = (ZoneBuff)go.AddComponent(kind);
        zone.zoneDetect = go.AddComponent<ZoneDetect>();
        zone.buffToApply = Resources.Load<GameObject>(buff).GetComponent<Buff>();
    }

    /// <summary>A hero body's ultimate: its ultimate component(s) with their effect, and the buff it gains.</summary>
    public static Buff Ultimate(string heroName, GameObject body)
    {
        var fx = Hero.Child("UltimateFX", body.transform, Vector3.zero, false);
        if (heroName == "Jack")
        {
            var ultimate = body.AddComponent<UltimateDoubleDamage>();
            ultimate.delayDoubleDamage = 8;
            ultimate.fxDoubleDamage = fx;
        }
        else if (heroName == "Rose")
        {
            body.AddComponent<UltimateHealth>();
            body.AddComponent<UltimateInvisible>().delayInvisible = 8;
        }
        else
        {
            var ultimate = body.AddComponent<UltimateImmortal>();
            ultimate.delayImmortal = 8;
            ultimate.fxImmortal = fx;
        }
        return Resources.Load<GameObject>("Ultimate_" + heroName).GetComponent<Buff>();
    }

    /// <summary>A weapon skin's special, by the gameplay model's path.</summary>
    public static Buff Special(string gunPath)
    {
        return Resources.Load<GameObject>(Specials[gunPath.Substring(gunPath.LastIndexOf('/') + 1)]).GetComponent<Buff>();
    }

    static T Buff<T>(string name, BuffType type, int id, float duration, int fx) where T : Buff
    {
        var go = Host.Prefab(name, () =>
        {
            var prefab = new GameObject(name);
            prefab.AddComponent<PhotonView>();
            var buff = prefab.AddComponent<T>();
            buff.ID = id;
            buff.buffName = name;
            buff.type = type;
            buff.duration = duration;
            if (fx >= 0)
            {
                buff.visualResourceType = global::Buff.VisualResourceType.EditorSerialized;
                buff.animateIn = true;
                buff.visualSerializedIndexIn = buff.visualSerializedIndexOut = fx;
            }
            return prefab;
        });
        return go.GetComponent<T>();
    }

    static void Regeneration(string name, int id, float duration, BuffRegeneration.RegenerationType kind, int amount, float interval)
    {
        var buff = Buff<BuffRegeneration>(name, BuffType.REGENERATION, id, duration, id - 7);
        buff.regenType = kind;
        buff.amount = amount;
        buff.timeBetweenRegen = interval;
    }

    static void Place(string name, int id, float duration, GameObject turret)
    {
        Buff<BuffCreateObject>(name, BuffType.CREATE_OBJECT, id, duration, -1).objectToInstantiate = turret;
    }

    /// <summary>
    /// A turret dropped by its buff: a capsule that falls (or, without a parachute, hangs) and
    /// opens near the ground, its health, its photon view, the smoke it leaves and its pool items.
    /// </summary>
    static GameObject Turret(string name, bool parachute, System.Func<GameObject, Turret> kind)
    {
        return Host.Prefab(name, () =>
        {
            var go = new GameObject(name);
            var t = go.transform;
            go.AddComponent<PhotonView>();
            var body = go.AddComponent<Rigidbody>();
            go.AddComponent<Health>().maxHP = 200;
            go.AddComponent<Ez.Pooly.PoolySpawner>().items.Add("TurretSmoke");
            var turret = kind(go);
            turret.m_rigidbody = body;
            turret.isParachute = parachute;
            turret.downSpeed = parachute ? 20 : 0;
            turret.openCapsuleHeight = parachute ? 1 : -1;
            turret.capsule = Hero.Child("Capsule", t, Vector3.zero);
            turret.capsuleAnimator = turret.capsule.AddComponent<Animator>();
            turret.effectGO = Hero.Child("Effect", t, Vector3.zero);
            var detect = Hero.Child("Detect", t, new Vector3(0, 0.5f, 0));
            var reach = detect.AddComponent<SphereCollider>();
            reach.isTrigger = true;
            reach.radius = 0.5f;
            turret.physicsDetect = detect.AddComponent<ZoneDetect>();
            turret.poolyExtensionPrefab = Resources.Load<GameObject>("TurretPool");
            return go;
        });
    }

    /// <summary>A gun turret: a head that turns to the nearest zombie (or round by itself) and its muzzle.</summary>
    static Turret Gun(GameObject go, string bullet, int damage, bool auto)
    {
        var turret = go.AddComponent<Turret>();
        var control = go.AddComponent<TurretControl>();
        control.headView = Hero.Child("Head", go.transform, new Vector3(0, 0.6f, 0));
        control.muzzle = new[] { Hero.Child("Muzzle", control.headView.transform, new Vector3(0, 0, 0.8f)).transform };
        control.shellMuzzle = control.headView.transform;
        control.mask = 1 << LayerMask.NameToLayer("Zombie");
        control.bulletName = bullet;
        control.bulletDamage = damage;
        control.bulletSpeed = bullet == "Grenade" ? 20 : 50;
        control.range = 30;
        control.autoShootSpeed = 0.5f;
        control.rangeFoV = 10;
        control.delayFind = 1;
        control.targetFind = !auto;
        control.autoRotateAndShoot = auto;
        return turret;
    }

    /// <summary>A mine: explodes where it landed when its buff ends.</summary>
    static Turret Mine(GameObject go)
    {
        var mine = go.AddComponent<TurretExplosion>();
        mine.type = TurretExplosion.TurretExplosionType.ON_BUFF_ENDED;
        mine.explosionPrefab = Resources.Load<GameObject>("Explosion");
        return mine;
    }

    /// <summary>An airstrike: hangs high and sends three missiles down ahead of the hero.</summary>
    static Turret Airstrike(GameObject go)
    {
        var strike = go.AddComponent<TurretSpawner>();
        strike.autoStart = true;
        strike.setupTeamProjectile = true;
        var missile = Resources.Load<GameObject>("Missile").transform;
        strike.spawnerMode = new TurretSpawnerMode[3];
        for (int i = 0; i < 3; i++)
        {
            var launcher = Hero.Child("Launcher" + i, go.transform, new Vector3(i - 1, 0, 0)).transform;
            launcher.localRotation = Quaternion.Euler(45, 0, 0);
            strike.spawnerMode[i] = new TurretSpawnerMode { prefab = missile, spawnerTransform = launcher, delay = 0.3f };
        }
        return strike;
    }

    /// <summary>The explosion grenades, missiles and mines leave: damage in its sphere, once.</summary>
    static void Explosion()
    {
        Host.Prefab("Explosion", () =>
        {
            var go = new GameObject("Explosion");
            var sphere = go.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 3;
            sphere.enabled = false;
            var boom = go.AddComponent<ExplosionManager>();
            boom.sphereCollider = sphere;
            boom.publicDamage = 20;
            boom.layer = (1 << LayerMask.NameToLayer("Zombie")) | (1 << LayerMask.NameToLayer("Player"));
            boom.aSource = go.AddComponent<AudioSource>();
            boom.audioClip = Resources.Load<AudioClip>("Sounds/sound_explosion");
            go.AddComponent<DisableParticles>().particle = new[] { go.AddComponent<ParticleSystem>() };
            return go;
        });
    }

    /// <summary>A grenade shot like a bullet: blinks when timed, explodes on contact or at the end of its range.</summary>
    static void Grenade()
    {
        Host.Prefab("Grenade", () =>
        {
            var go = new GameObject("Grenade");
            var body = go.AddComponent<Rigidbody>();
            body.useGravity = false;
            var shape = go.AddComponent<SphereCollider>();
            shape.isTrigger = true;
            shape.radius = 0.2f;
            var bullet = go.AddComponent<BulletManager>();
            Host.Set(bullet, "rigidBody", body);
            bullet.collider = shape;
            bullet.isExplosive = true;
            bullet.impactPrefab = Resources.Load<GameObject>("Impact").transform;
            var grenade = go.AddComponent<StartExplode>();
            grenade.rigidBody = body;
            grenade.meshRender = go.AddComponent<MeshRenderer>();
            grenade.matDamage = Resources.Load<Material>("Grenade/Damage");
            grenade.namePart = new[] { "Explosion" };
            grenade.timeDelay = 2;
            return go;
        });
    }

    /// <summary>The airstrike's missile: flies ahead and down, explodes on an enemy or the ground.</summary>
    static void Missile()
    {
        Host.Prefab("Missile", () =>
        {
            var go = new GameObject("Missile");
            var shape = go.AddComponent<SphereCollider>();
            shape.isTrigger = true;
            shape.radius = 0.3f;
            var missile = go.AddComponent<SkillProjectile>();
            missile.speed = 14.1f;
            missile.lifeTime = 1;
            missile.damage = 40;
            missile.explosionName = "Explosion";
            return go;
        });
    }

    static void Effect(string name)
    {
        Host.Prefab(name, () =>
        {
            var go = new GameObject(name);
            go.AddComponent<DisableParticles>().particle = new[] { go.AddComponent<ParticleSystem>() };
            return go;
        });
    }
}
