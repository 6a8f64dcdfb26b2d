/*
 * Builds the hero prefabs in code and registers each with Host.Prefab under the name it is loaded
 * by. It makes one body per entry of Skins, plus an object with an empty mesh for each skin. It
 * also makes one bullet and one gameplay gun per skin for each entry of Weapons, and finally the
 * player character under "Hero". Each builder is a factory that creates GameObjects, adds
 * components and wires their fields to each other and to child objects made by Child. Clip and
 * Child are shared helpers: Clip needs an Animator already on the object, and the order of its
 * calls sets the order of the clips.
 */
using System.Collections.Generic;
using System.Linq;
using Ez.Pooly;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the hero: the "Hero" prefab (also what the multiplayer service
/// instantiates by that name), one body per hero, the skins' meshes, the weapons' gameplay models
/// and their bullets, as the Resources folder holds them. Only layout; the game's classes do the
/// work.
/// </summary>
public static class Hero
{
    /// <summary>Heroes by "hero_name" with their skins' "skin_name", as the backend lists them.</summary>
    public static readonly Dictionary<string, string[]> Skins = new Dictionary<string, string[]>
    {
        { "Jack", new[] { "Jack_Default", "Jack_Military", "Jack_Punk" } },
        { "Rose", new[] { "Rose_Default", "Rose_Nurse", "Rose_Biker" } },
        { "Brutus", new[] { "Brutus_Default", "Brutus_Miner", "Brutus_Chef" } },
    };

    /// <summary>Weapons by "weapon_name" with their "bullet_resource" and skins' "skin_name".</summary>
    public static readonly Dictionary<string, string[]> Weapons = new Dictionary<string, string[]>
    {
        { "Pistol", new[] { "Bullet_Pistol", "Pistol_Default", "Pistol_Gold", "Pistol_Camo" } },
        { "Shotgun", new[] { "Bullet_Shotgun", "Shotgun_Default", "Shotgun_Rust", "Shotgun_Dragon" } },
        { "Rifle", new[] { "rifle", "Rifle_Default", "Rifle_Desert", "Rifle_Neon" } },
    };

    public static void Register()
    {
        // Each hero name is both a body prefab and the folder of that hero's skin meshes, e.g.
        // "Jack/Jack_Military_Mesh". C# gives each foreach pass its own skin variable, so each
        // factory names its own mesh.
        foreach (var hero in Skins)
        {
            Body(hero.Key);
            foreach (var skin in hero.Value)
                Host.Prefab(hero.Key + "/" + skin + "_Mesh", () => Mesh(skin + "_Mesh"));
        }
        // Index 0 of a weapon's array is its bullet resource and the rest are skins, which is why
        // the inner loop starts at 1. Shotgun, for example, gives the bullet "Bullet_Shotgun" and
        // guns such as "Weapon_Skins/Shotgun/Gameplay/Shotgun_Rust". Only the "Rifle" entry gets
        // rifle bullets and aim lines.
        foreach (var weapon in Weapons)
        {
            Bullet(weapon.Value[0], weapon.Key == "Rifle");
            for (int i = 1; i < weapon.Value.Length; i++)
                Gun("Weapon_Skins/" + weapon.Key + "/Gameplay/" + weapon.Value[i], weapon.Key == "Rifle");
        }
        // The player character is registered under "Hero", the name Level.Build and Match load it
        // by.
        Host.Prefab("Hero", Character);
    }

    /// <summary>
    /// The object's MeshFilter gets a new, empty mesh that carries the same name as the object.
    /// </summary>
    static GameObject Mesh(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
        return go;
    }

    /// <summary>Adds a state's clip with its animation events (function, time) to the object's animator; the first clip is the default state's.</summary>
    public static void Clip(GameObject go, string state, params (string function, float time)[] events)
    {
        var animator = go.GetComponent<Animator>();
        // Only the first call on an object creates the controller, named after the object; later
        // calls append to it.
        if (animator.runtimeAnimatorController == null) animator.runtimeAnimatorController = new RuntimeAnimatorController { name = go.name };
        var clip = new AnimationClip { name = state, events = events.Select(e => new AnimationEvent { functionName = e.function, time = e.time }).ToArray() };
        // Append keeps call order, which is why Body adds Idle before Melee.
        animator.runtimeAnimatorController.animationClips = animator.runtimeAnimatorController.animationClips.Append(clip).ToArray();
    }

    /// <summary>
    /// Makes a panel through Scenes.Panel under parent and places it at a local offset; Level and
    /// Match pass a null parent for scene-level objects.
    /// </summary>
    public static GameObject Child(string name, Transform parent, Vector3 position, bool active = true)
    {
        var go = Scenes.Panel(name, parent, active);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>The player's hero: model, control, view, physics, weapon, melee, health and its HUD bits.</summary>
    static GameObject Character()
    {
        // The bots built in Match look for heroes through a mask on this "Player" layer.
        var go = new GameObject("Hero") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
        var t = go.transform;
        go.AddComponent<PhotonView>();
        // The body is kinematic, so physics forces don't move it.
        go.AddComponent<Rigidbody>().isKinematic = true;
        var box = go.AddComponent<BoxCollider>();
        // With a center at y 1 and a height of 2, the box runs from the feet at y 0 up to y 2.
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(1, 2, 1);
        go.AddComponent<NavMeshAgent>().speed = 5;
        var health = go.AddComponent<Health>();
        health.maxHP = 100;
        health.isPlayerHealth = true;
        go.AddComponent<BulletDetect>().teamImmunity = new int[0];
        var aSource = go.AddComponent<AudioSource>();

        var weapon = go.AddComponent<Weapon>();
        weapon.weaponData = go.AddComponent<WeaponData>();
        // One muzzle child, 1.2 up and 0.8 forward, serves as muzzle, muzzle reference and shell
        // point.
        weapon.Muzzle = Child("Muzzle", t, new Vector3(0, 1.2f, 0.8f)).transform;
        weapon.muzzleReference = weapon.Muzzle;
        weapon.shellMuzzle = weapon.Muzzle;
        weapon.bulletSpeed = 50;
        var melee = go.AddComponent<MeleeWeapon>();
        melee.damage = 25;
        var skin = go.AddComponent<TextureChange>();
        skin.matGrass = Resources.Load<Material>("Materials/Grass");
        skin.matInvisible = Resources.Load<Material>("Materials/Invisible");

        var model = go.AddComponent<CharModel>();
        model.health = health;
        model.weapon = weapon;
        model.melee = melee;
        model.aSource = aSource;
        model.textureChange = skin;
        model.hitAudio = new[] { Resources.Load<AudioClip>("Sounds/Hero/sound_hit01") };
        model.zombieHolding = 1;
        model.ultimateCooldown = 10;
        model.ultimateCharge = 0.2f;
        model.delayDash = 1;
        // The list starts empty rather than null.
        model.wormsList = new List<WormControl>();
        model.teamColors = new[] { new Color(1, 1, 1), Color.red, Color.blue };
        model.cursor = Child("Cursor", t, Vector3.zero);
        model.cursor.AddComponent<SpriteRenderer>();

        var knockback = go.AddComponent<KnockbackAction>();
        knockback.charModel = model;
        knockback.addForce = 0.2f;
        knockback.addForceDash = -0.1f;
        var buffs = go.AddComponent<BuffControl>();
        buffs.charModel = model;
        // Host.Set writes the member named "weapon" on buffs. The same call sets the view's
        // animation name lists and the damage text's health below.
        Host.Set(buffs, "weapon", weapon);
        model.buffController = buffs;

        var control = go.AddComponent<CharControler>();
        control.rotateAnchor = Child("RotateAnchor", t, Vector3.zero).transform;
        // The forward anchor is a child of the rotate anchor, 2 units ahead, so it turns with it.
        control.fowardAnchor = Child("FowardAnchor", control.rotateAnchor, new Vector3(0, 0, 2)).transform;
        control.deathZoneControl = 0.2f;
        Zombies.Anchor(control);
        Missions.Arrow(t);

        var view = go.AddComponent<CharView>();
        view.body = Child("Body", t, Vector3.zero);
        view.shadow = Child("Shadow", t, Vector3.zero);
        // The reload UI starts inactive, 2.5 above the hero.
        view.uiReload = Child("ReloadUI", t, new Vector3(0, 2.5f, 0), false);
        view.uiReload.AddComponent<GunReload>();
        view.reloadFeedback = view.uiReload.AddComponent<Image>();
        Host.Set(view, "weaponsNameAnimation", new[] { "Idle", "Walk", "ShootLightGun", "ShootShotgun", "ShootRifle", "ShootSubMachine", "ShootMachineGun", "ShootBazooka" });
        Host.Set(view, "damageNameAnimation", new[] { "Damage01", "Damage02" });

        var physics = go.AddComponent<CharPhysics>();
        // Shifting 1 by the Zombie layer's index gives that layer's single bit, so only zombies
        // are in the mask.
        physics.mask = 1 << LayerMask.NameToLayer("Zombie");
        physics.rangeFoV = 8;
        physics.rangeFoVItens = 4;
        physics.colliderHero = box;
        physics.knockbackAction = new List<KnockbackAction>();
        physics.stateControlEnemyMelee = new List<StateControlEnemy>();
        // The eye's sphere is centred 1 ahead at y 1 with radius 1.2, so its trigger spans from
        // 0.2 behind the hero's origin to 2.2 ahead. Match's bots look this child up by the name
        // "Eye".
        var eye = Child("Eye", t, new Vector3(0, 1, 1));
        var reach = eye.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.radius = 1.2f;
        physics.colliderEye = reach;
        eye.AddComponent<CharDetect>().charPhysics = physics;
        go.AddComponent<PlayerSelect>().selectObj = Child("Select", t, Vector3.zero, false);

        // The bar floats 2.2 up, below the reload UI at 2.5, and carries its own Canvas for the
        // Image child.
        var bar = Child("HealthBar", t, new Vector3(0, 2.2f, 0));
        bar.AddComponent<Canvas>();
        var healthBar = bar.AddComponent<CharacterHealthBar>();
        healthBar._liveBar = Scenes.Panel("Bar", bar.transform).AddComponent<Image>();
        healthBar.timeShowHPBar = 2;
        healthBar.timeChangeColor = 0.5f;
        healthBar.color1 = new Color32(0, 200, 0, 255);
        healthBar.color2 = new Color32(200, 0, 0, 255);
        model.characterHealthBar = healthBar;
        Host.Set(Child("DamageText", t, new Vector3(0, 2, 0)).AddComponent<DamageText>(), "health", health);
        return go;
    }

    /// <summary>
    /// A hero's body, loaded (or instantiated online, hence its view) by its "hero_name": pivots,
    /// aim, meshes, melee model, feet and condition effects.
    /// </summary>
    static GameObject Body(string heroName)
    {
        return Host.Prefab(heroName, () =>
        {
            var go = new GameObject(heroName);
            var t = go.transform;
            go.AddComponent<PhotonView>();
            // The Animator must be added before Clip, which reads it from the object.
            go.AddComponent<Animator>();
            // The animator sits on the body, so its clips' events reach Melee_Set: the melee swing's puts the gun back before the swing ends.
            Clip(go, "Idle");
            Clip(go, "Melee", ("SetMelee", 0.35f));
            go.AddComponent<Melee_Set>();
            var body = go.AddComponent<CharCustomization>();
            body.aimIk = go.AddComponent<AimIK>();
            body.aimIk.chest = Child("Chest", t, new Vector3(0, 1.3f, 0)).transform;
            body.aimIk.target = Child("AimTarget", t, new Vector3(0, 1.3f, 5)).transform;
            body.leftHandPivot = Child("LeftHand", t, new Vector3(-0.3f, 1.1f, 0.4f)).transform;
            body.rightHandPivot = Child("RightHand", t, new Vector3(0.3f, 1.1f, 0.4f)).transform;
            body.backMeleePivot = Child("Back", t, new Vector3(0, 1.3f, -0.2f)).transform;
            // Materials load from the hero's own folder, e.g. "Jack/Normal" and "Jack/Hit".
            body.normalMaterial = Resources.Load<Material>(heroName + "/Normal");
            body.hitMaterial = Resources.Load<Material>(heroName + "/Hit");
            body.skinnedMesh = Child("Mesh", t, Vector3.zero).AddComponent<SkinnedMeshRenderer>();
            // The melee model hangs on the back pivot, 0.2 behind the hero and 1.3 up.
            body.weaponMelee = Child("Melee", body.backMeleePivot, Vector3.zero);
            body.meshBat = body.weaponMelee.AddComponent<MeshRenderer>();
            Zombies.Bat(body.weaponMelee);
            var feet = go.AddComponent<FootSmoke>();
            feet.footSmokePivotLeft = Child("LeftFoot", t, new Vector3(-0.2f, 0, 0)).transform;
            feet.footSmokePivotRight = Child("RightFoot", t, new Vector3(0.2f, 0, 0)).transform;
            feet.rollSmoke = t;
            body.footSmoke = feet;
            body.wormPoints = new[] { Child("WormPoint0", t, new Vector3(0, 0.5f, 0.3f)).transform, Child("WormPoint1", t, new Vector3(0, 0.5f, -0.3f)).transform };
            // There are eight condition effect slots, ConditionFX0 to ConditionFX7, all created
            // inactive.
            body.conditionFXs = new GameObject[8];
            for (int i = 0; i < body.conditionFXs.Length; i++) body.conditionFXs[i] = Child("ConditionFX" + i, t, Vector3.zero, false);
            body.ultimate = Abilities.Ultimate(heroName, go);
            return go;
        });
    }

    /// <summary>A weapon skin's gameplay model: muzzle points, gun mesh and, for the rifle, its aim lines.</summary>
    static GameObject Gun(string path, bool rifle)
    {
        return Host.Prefab(path, () =>
        {
            // The object is named by the last path segment, so
            // "Weapon_Skins/Rifle/Gameplay/Rifle_Neon" gives "Rifle_Neon", while the prefab is
            // registered under the full path.
            var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            var gun = go.AddComponent<WeaponVisual>();
            gun.muzzlePoint = Child("MuzzlePoint", go.transform, new Vector3(0, 0, 0.5f)).transform;
            gun.muzzleSheelPoint = Child("ShellPoint", go.transform, new Vector3(0, 0.1f, 0.1f)).transform;
            gun.shiny = Child("Shiny", go.transform, Vector3.zero, false);
            gun.meshGun = go.AddComponent<MeshRenderer>();
            gun.materialGun = gun.meshGun.material;
            if (rifle) gun.rifleLine = RifleLine(go.transform);
            // Abilities.Special gets the full path, not the short name.
            gun.special = Abilities.Special(path);
            return go;
        });
    }

    /// <summary>
    /// Builds the two aim lines as line renderers on inactive left and right children, with empty
    /// gradients.
    /// </summary>
    static RifleLine RifleLine(Transform gun)
    {
        var line = Scenes.Panel("RifleLine", gun).AddComponent<RifleLine>();
        line.aimVelocity = 2;
        line.aimReset = 10;
        line.valorPosition = 40;
        line.colorWhite = new Gradient();
        line.colorRed = new Gradient();
        line.lineL = Scenes.Panel("LineL", line.transform, false);
        line.lineR = Scenes.Panel("LineR", line.transform, false);
        line.lineLeft = line.lineL.transform;
        line.lineRight = line.lineR.transform;
        line.lineRendererL = line.lineL.AddComponent<LineRenderer>();
        line.lineRendererR = line.lineR.AddComponent<LineRenderer>();
        return line;
    }

    /// <summary>A weapon's pooled bullet, loaded by its "bullet_resource".</summary>
    public static GameObject Bullet(string path, bool rifle)
    {
        return Host.Prefab(path, () =>
        {
            // The bullet is named by its resource, which for the rifle is "rifle", and tagged
            // "Bullet".
            var go = new GameObject(path) { tag = "Bullet" };
            var bullet = go.AddComponent<BulletManager>();
            var body = go.AddComponent<Rigidbody>();
            // Gravity is off, so it doesn't pull the bullet down; the character's Weapon sets
            // bullet speed 50.
            body.useGravity = false;
            Host.Set(bullet, "rigidBody", body);
            var shape = go.AddComponent<SphereCollider>();
            shape.isTrigger = true;
            shape.radius = 0.1f;
            bullet.collider = shape;
            bullet.rifleBullet = rifle;
            // "Impact" is one of Level.Effects, which Level.Register registers before it calls
            // Hero.Register.
            bullet.impactPrefab = Resources.Load<GameObject>("Impact").transform;
            return go;
        });
    }
}
