using System;
using System.Collections;
using System.Collections.Generic;
using Ez.Pooly;
using UnityEngine;

/// <summary>
/// The hero's gun: fires pooled bullets from the Muzzle at the rate of fire of its WeaponData,
/// empties the magazine and reloads it, and applies buff modifiers to its stats. The owner (or
/// offline play) decides each shot; online the shot is sent to every client, and only the owner's
/// bullets deal damage.
/// </summary>
public class Weapon : Photon.MonoBehaviour
{
    public WeaponData weaponData;

    [Header("Muzzles")]
    public Transform Muzzle;
    public Transform muzzleReference;
    public Transform shellMuzzle;

    [Header("Bullets")]
    // Scaled by 20 before reaching BulletManager, like the turret and the enemy throws.
    public float bulletSpeed = 1f;
    public int shotgunPellets = 5;
    // Spread in degrees at stability 0; stability 100 shoots straight.
    public float maxAimVariation = 10f;

    [Header("State")]
    public bool shooting;
    public bool onRifle;
    public bool onShotgun;
    public bool canShoot;
    public float rifleDamage;
    public float aimVariation;

    public Action onShotFired;
    /// <summary>
    /// Reload progress and duration in seconds, magazine size and bullets in the magazine.
    /// </summary>
    public Action<float, float, int, int> OnReloadChanged;
    public Action onReloadStart;
    public Action onReloadEnd;

    CharModel charModel;
    GameObject bulletPrefab;

    int bullets;
    bool reloading;

    // Current stats: the WeaponData values with every active modifier applied.
    float damage;
    float criticalChance;
    float rateOfFire;
    // Seconds a reload takes.
    float reloadSpeed;

    List<WeaponStatsModifiers> statsModifiers = new List<WeaponStatsModifiers>();

    Coroutine shootRoutine;
    Coroutine reloadRoutine;

    void Awake()
    {
        charModel = GetComponentInParent<CharModel>();
        weaponData.onDataLoaded += DataLoaded;
    }

    /// <summary>
    /// The player's hero carries the equipped weapon; bots load theirs when they are shuffled.
    /// </summary>
    void Start()
    {
        if (!charModel.isBot)
            weaponData.LoadData(Singleton<PlayerData>.Instance.equippedWeapon);
    }

    void OnDestroy()
    {
        weaponData.onDataLoaded -= DataLoaded;
    }

    /// <summary>
    /// A newly loaded weapon starts with its pool filled, a full magazine and the spread of its
    /// stability.
    /// </summary>
    void DataLoaded(WeaponData _data)
    {
        ApplyStatsModifier();
        FillPool(_data);
        bullets = _data.MagSize;
        aimVariation = maxAimVariation * (100f - _data.Stability) / 100f;
    }

    /// <summary>
    /// Loads the bullet prefab named by the data and warms the pool with one magazine of bullets.
    /// </summary>
    public void FillPool(WeaponData _data)
    {
        bulletPrefab = Resources.Load(_data.BulletResourceName) as GameObject;
        onShotgun = _data.AnimationName == "Shotgun";

        List<Transform> warmed = new List<Transform>();
        for (int i = 0; i < _data.MagSize; i++)
        {
            warmed.Add(Pooly.Spawn(bulletPrefab.transform, Muzzle.position, Muzzle.rotation));
        }
        for (int i = 0; i < warmed.Count; i++)
        {
            Pooly.Despawn(warmed[i]);
        }
    }

    /// <summary>
    /// Starts firing at the rate of fire until StopShooting; an empty magazine reloads first.
    /// </summary>
    public void ShootWeapon()
    {
        if (shooting)
            return;

        shooting = true;
        shootRoutine = StartCoroutine(ShootRoutine());
    }

    IEnumerator ShootRoutine()
    {
        while (shooting)
        {
            if (bullets > 0 && !reloading)
            {
                Shoot();
                yield return new WaitForSeconds(1f / rateOfFire);
            }
            else
            {
                if (!reloading)
                {
                    Reload();
                }
                yield return null;
            }
        }
    }

    public void StopShooting()
    {
        shooting = false;
        if (shootRoutine != null)
        {
            StopCoroutine(shootRoutine);
            shootRoutine = null;
        }
    }

    /// <summary>
    /// One shot: a rifle shoots only once its aim lines have closed (canShoot) and hits with
    /// rifleDamage; a shotgun fires its pellets across the spread, other guns one bullet turned by a
    /// random part of it.
    /// </summary>
    public void Shoot()
    {
        if (reloading)
            return;

        if (bullets <= 0)
        {
            Reload();
            return;
        }

        if (onRifle && !canShoot)
            return;

        bullets--;

        int shotDamage = Mathf.FloorToInt(onRifle ? rifleDamage : damage);
        bool isCritical = UnityEngine.Random.Range(0f, 100f) < criticalChance;
        float yaw = charModel.transform.eulerAngles.y;
        float spread = 0f;
        if (onShotgun)
        {
            spread = aimVariation;
        }
        else
        {
            yaw += UnityEngine.Random.Range(-aimVariation, aimVariation);
        }

        if (PhotonNetwork.offlineMode)
            RPCShoot(shotDamage, isCritical, yaw, spread);
        else
            photonView.RPC("RPCShoot", PhotonTargets.AllViaServer, shotDamage, isCritical, yaw, spread);
    }

    [PunRPC]
    void RPCShoot(int _damage, bool _critical, float _yaw, float _spread)
    {
        bool isMine = PhotonNetwork.offlineMode || photonView.isMine;
        int count = onShotgun ? shotgunPellets : 1;

        for (int i = 0; i < count; i++)
        {
            // Pellets are spaced evenly from -spread to +spread around the aim.
            float angle = _yaw;
            if (count > 1)
            {
                angle = _yaw - _spread + 2f * _spread * i / (count - 1);
            }

            Transform bullet = Pooly.Spawn(bulletPrefab.transform, Muzzle.position, Quaternion.Euler(0f, angle, 0f));
            bullet.GetComponent<BulletManager>().Fire(_damage, _critical, bulletSpeed * 20f, weaponData.Range, charModel, charModel.transform, isMine);
        }

        ShellSpawn();

        if (onShotFired != null)
            onShotFired();
    }

    void ShellSpawn()
    {
        if (weaponData.AnimationName == "LightGun")
        {
            Pooly.Spawn("bulletShellHandGuns", shellMuzzle.position, shellMuzzle.rotation.eulerAngles);
        }
        else if (weaponData.AnimationName == "Shotgun")
        {
            Pooly.Spawn("bulletShellHotGun", shellMuzzle.position, shellMuzzle.rotation.eulerAngles);
        }
        else
        {
            Pooly.Spawn("bulletShell", shellMuzzle.position, shellMuzzle.rotation.eulerAngles);
        }
    }

    /// <summary>
    /// Refills the magazine after reloadSpeed seconds, reporting the progress every frame; a reload
    /// already running starts over.
    /// </summary>
    public void Reload()
    {
        if (reloadRoutine != null)
        {
            StopCoroutine(reloadRoutine);
        }
        reloadRoutine = StartCoroutine(ReloadRoutine());
    }

    IEnumerator ReloadRoutine()
    {
        reloading = true;
        if (onReloadStart != null)
            onReloadStart();

        float progress = 0f;
        while (progress < reloadSpeed)
        {
            if (OnReloadChanged != null)
                OnReloadChanged(progress, reloadSpeed, weaponData.MagSize, bullets);
            yield return null;
            progress += Time.deltaTime;
        }

        bullets = weaponData.MagSize;
        reloading = false;
        reloadRoutine = null;

        if (OnReloadChanged != null)
            OnReloadChanged(reloadSpeed, reloadSpeed, weaponData.MagSize, bullets);
        if (onReloadEnd != null)
            onReloadEnd();
    }

    public void AddStatsModifier(WeaponStatsModifiers[] modifiers)
    {
        foreach (var mod in modifiers)
        {
            statsModifiers.Add(mod);
        }

        ApplyStatsModifier();
    }

    public void RemoveStatsModifier(WeaponStatsModifiers[] modifiers)
    {
        foreach (var mod in modifiers)
        {
            statsModifiers.Remove(mod);
        }

        ApplyStatsModifier();
    }

    /// <summary>
    /// Starts again from the WeaponData values, then applies every remaining modifier in order.
    /// </summary>
    void ApplyStatsModifier()
    {
        damage = weaponData.Damage;
        criticalChance = weaponData.CriticalChance;
        rateOfFire = weaponData.RateOfFire;
        reloadSpeed = weaponData.ReloadSpeed;

        foreach (var mod in statsModifiers)
        {
            switch (mod.weaponStat)
            {
                case WeaponStatsModifiers.WeaponStats.DAMAGE:
                    damage = Modify(damage, mod);
                    break;
                case WeaponStatsModifiers.WeaponStats.CRITICAL:
                    criticalChance = Modify(criticalChance, mod);
                    break;
                case WeaponStatsModifiers.WeaponStats.FIRERATE:
                    rateOfFire = Modify(rateOfFire, mod);
                    break;
                case WeaponStatsModifiers.WeaponStats.RELOADSPEED:
                    reloadSpeed = Modify(reloadSpeed, mod);
                    break;
            }
        }
    }

    /// <summary>
    /// A multiplier of 0 means the modifier only adds its value.
    /// </summary>
    float Modify(float value, WeaponStatsModifiers mod)
    {
        float multiplier = mod.multiplier != 0f ? mod.multiplier : 1f;
        return value * multiplier + mod.valueIncrease;
    }
}
