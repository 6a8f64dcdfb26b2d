using UnityEngine;
using System;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Requests;

/// <summary>
/// Holds one weapon's metadata, stats and ownership; the stats are set at once from the weapon
/// metadata, hasWeapon arrives later with the inventory reply, and then onDataLoaded runs.
/// </summary>
public class WeaponData : MonoBehaviour
{
    public Action<WeaponData> onDataLoaded;

    public string id;
    public string WeaponName;
    public string AnimationName;
    public string BulletResourceName;

    public float Damage;
    public int MagSize;
    public float RateOfFire;
    public float ReloadSpeed;
    public float CriticalChance;
    public float Stability;
    public float Handling;
    public float Range;

    public int HardPrice;
    public int SoftPrice;

    public List<string> skins;

    public bool hasWeapon;
    public bool dataLoaded = false;

    private string equippedWeaponSkin;

    /// <summary>
    /// The skin shown on this weapon: the player's equipped skin for the equipped weapon, else the
    /// weapon's first skin; a script may set another after LoadData.
    /// </summary>
    public string EquippedWeaponSkin
    {
        get { return equippedWeaponSkin; }
        set { equippedWeaponSkin = value; }
    }

    /// <summary>
    /// Throws if _id is not a weapon in the metadata, and the .Value calls throw if a numeric
    /// field is missing.
    /// </summary>
    public void LoadData(string _id)
    {
        GSData data = Singleton<MetaData>.Instance.weapons[_id];
        id = _id;
        WeaponName = data.GetString("weapon_name");
        AnimationName = data.GetString("animation_name");
        BulletResourceName = data.GetString("bullet_resource");

        Damage = data.GetFloat("damage").Value;
        MagSize = data.GetInt("mag_size").Value;
        RateOfFire = data.GetFloat("rate_of_fire").Value;
        ReloadSpeed = data.GetFloat("reload_speed").Value;
        CriticalChance = data.GetFloat("critical_chance").Value;
        Stability = data.GetFloat("stability").Value;
        Handling = data.GetFloat("handling").Value;
        Range = data.GetFloat("range").Value;

        HardPrice = data.GetInt("hard_price").Value;
        SoftPrice = data.GetInt("soft_price").Value;

        skins = data.GetStringList("skins");

        if (id == Singleton<PlayerData>.Instance.equippedWeapon)
        {
            equippedWeaponSkin = Singleton<PlayerData>.Instance.equippedWeaponSkin;
        }
        else
        {
            equippedWeaponSkin = skins[0];
        }

        new LogEventRequest()
            .SetEventKey("REQUEST_INVENTORY_ITEM")
            .SetEventAttribute("ITEM_ID", id)
            .SetEventAttribute("TYPE", "WEAPON")
            .Send((response) =>
            {
                // Any error response, not only a missing item, counts as not owning the weapon.
                if (response.HasErrors)
                {
                    hasWeapon = false;
                }
                else
                {
                    hasWeapon = true;
                }

                // Set with the reply, so dataLoaded true means ownership is known too.
                dataLoaded = true;

                if (onDataLoaded != null)
                {
                    onDataLoaded(this);
                }
            });
    }

    /// <summary>
    /// Reloads the current id; dataLoaded stays false until the reply arrives.
    /// </summary>
    public void RefreshData()
    {
        dataLoaded = false;
        LoadData(id);
    }

    /// <summary>
    /// Empties the record, as for a slot that holds no weapon.
    /// </summary>
    public void ClearData()
    {
        id = null;
        WeaponName = null;
        AnimationName = null;
        BulletResourceName = null;

        Damage = 0;
        MagSize = 0;
        RateOfFire = 0;
        ReloadSpeed = 0;
        CriticalChance = 0;
        Stability = 0;
        Handling = 0;
        Range = 0;

        HardPrice = 0;
        SoftPrice = 0;

        skins = null;
        equippedWeaponSkin = null;

        hasWeapon = false;
        dataLoaded = false;
    }
}
