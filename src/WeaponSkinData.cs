/*
 * Holds one weapon skin's metadata and whether the player owns it. LoadData fills the fields from
 * skin metadata, then asks the server's inventory, setting hasSkin and raising onDataLoaded when
 * the reply comes back. LoadItem waits until player data and skin metadata exist, then chooses
 * which id to load.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api;
using GameSparks.Api.Requests;

public class WeaponSkinData : MonoBehaviour
{
    public WeaponLoadType loadType;
    public Action<WeaponSkinData> onDataLoaded;
    public string id;
    public string weaponID;
    public string skinName;
    public int hardPrice;
    public int softPrice;
    public string skillResource;

    public bool hasSkin;
    public bool isUnlocked;
    public bool first;

    /// <summary>
    /// Set as soon as the metadata is read, while hasSkin may still hold its previous value until
    /// the reply arrives.
    /// </summary>
    public bool dataLoaded = false;

    public void LoadData(string _id)
    {
        GSData data = Singleton<MetaData>.Instance.weaponSkin[_id];
        id = _id;
        skinName = data.GetString("skin_name");
        // GetInt returns a nullable int, so a skin without a price makes Value throw.
        hardPrice = data.GetInt("hard_price").Value;
        softPrice = data.GetInt("soft_price").Value;
        skillResource = data.GetString("skill_resource");
        weaponID = data.GetString("weapon_id");


        // The inventory request succeeds only for owned items, so an error reply counts as not
        // owned.
        new LogEventRequest().SetEventKey("REQUEST_INVENTORY_ITEM")
                                        .SetEventAttribute("ITEM_ID", id)
                                        .SetEventAttribute("TYPE", "WEAPONSKIN").Send((response) =>
                                        {
                                            if (response.HasErrors)
                                            {
                                                hasSkin = false;

                                            }
                                            else
                                            {
                                                hasSkin = true;
                                            }

                                            if (onDataLoaded != null)
                                            {
                                                onDataLoaded(this);
                                            }
                                        });

        dataLoaded = true;
    }

    public IEnumerator LoadItem()
    {
        // Polls every 0.1 s until player data has loaded and the skin metadata exists.
        while (!Singleton<PlayerData>.Instance.dataLoaded || Singleton<MetaData>.Instance.weaponSkin == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (GS.Authenticated == true)
        {
            switch (loadType)
            {
                case WeaponLoadType.EQUIPPED:
                    LoadData(Singleton<PlayerData>.Instance.equippedWeaponSkin);
                    break;
                case WeaponLoadType.SCRIPT:
                    // SCRIPT loads nothing here; the id is loaded through LoadData by other code,
                    // as WeaponMenu does.
                    break;
                case WeaponLoadType.METADATA:
                    LoadData(id);
                    break;
            }
        }
    }

    public void Refresh()
    {
        // Reloads the same id, which also asks the server about ownership again.
        LoadData(id);
    }
}
