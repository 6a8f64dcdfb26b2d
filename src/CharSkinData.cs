/*
 * Holds one hero skin's prices, name, hero id and melee_resource entry from MetaData.heroesSkin,
 * plus whether the player owns it. LoadData fills these and sends a GameSparks
 * REQUEST_INVENTORY_ITEM event of type HEROSKIN. It sets hasSkin from whether the reply has
 * errors, then raises onDataLoaded. CharMenu calls LoadData with a skin id for each button, and
 * Refresh reloads the current id.
 */
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CharSkinData : MonoBehaviour
{
    public WeaponLoadType loadType;

    public System.Action<CharSkinData> onDataLoaded;

    public string id;
    public string heroID;
    public string skinName;
    public int hardPrice;
    public int softPrice;

    public string skillResource;

    public bool hasSkin;
    public bool dataLoaded = false;

    public void LoadData(string _id)
    {
        GSData data = Singleton<MetaData>.Instance.heroesSkin[_id];
        this.id = _id;
        this.skinName = data.GetString("skin_name");
        this.hardPrice = data.GetInt("hard_price").Value;
        this.softPrice = data.GetInt("soft_price").Value;

        this.skillResource = data.GetString("melee_resource");
        this.heroID = data.GetString("hero_id");
        new LogEventRequest()
            .SetEventKey("REQUEST_INVENTORY_ITEM")
            .SetEventAttribute("ITEM_ID", this.id)
            .SetEventAttribute("TYPE", "HEROSKIN")
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    this.hasSkin = false;
                }
                else
                {
                    this.hasSkin = true;
                }


                if (onDataLoaded != null)
                    onDataLoaded(this);
            });

        // dataLoaded turns true when the request is sent, before the reply updates hasSkin.
        dataLoaded = true;
    }

    public IEnumerator LoadItem()
    {
        // Polls every 0.1 s until player data and hero skin metadata exist; never ends if they
        // do not.
        while (!Singleton<PlayerData>.Instance.dataLoaded || Singleton<MetaData>.Instance.heroesSkin == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Without an authenticated session nothing is loaded; the SCRIPT type leaves loading to a
        // direct LoadData call.
        if (GS.Authenticated)
        {
            switch (loadType)
            {
                case WeaponLoadType.EQUIPPED:
                    LoadData(Singleton<PlayerData>.Instance.equippedHeroSkin);
                    break;

                case WeaponLoadType.SCRIPT:
                    break;

                case WeaponLoadType.METADATA:
                    LoadData(this.id);
                    break;

                default:
                    break;
            }
        }
    }

    public void Refresh()
    {
        // Unlike LoadItem this neither waits for metadata nor resets dataLoaded, so heroesSkin
        // must already hold this id.
        LoadData(this.id);
    }

}
