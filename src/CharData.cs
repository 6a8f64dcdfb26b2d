/*
 * Holds one hero's stats and ownership for the menus. LoadData copies name, health, skins, prices
 * and speed from MetaData.heroes for an id. It then sends a GameSparks REQUEST_INVENTORY_ITEM
 * event, sets hasChar from whether the reply has errors, and raises onDataLoaded. Refresh, run on
 * Start, clears dataLoaded and starts LoadItem, which waits for data and then picks the id by
 * loadType: the equipped hero, the id set on the component, or nothing for SCRIPT.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class CharData : MonoBehaviour
{
    public WeaponLoadType loadType;

    public Action<CharData> onDataLoaded;

    public string id;
    public string heroName;
    public int maxHP;
    public List<string> skins;
    public float speed;


    public int hardPrice;
    public int softPrice;

    public bool hasChar;
    public bool dataLoaded = false;

    private void Start()
    {
        Refresh();
    }

    public void LoadData(string _id)
    {
        GSData data = Singleton<MetaData>.Instance.heroes[_id];
        this.id = _id;
        this.heroName = data.GetString("hero_name");
        // GetInt returns a nullable, so a missing key makes .Value throw before the request is
        // sent.
        this.maxHP = data.GetInt("max_hp").Value;
        this.skins = data.GetStringList("skins");

        this.hardPrice = data.GetInt("hard_price").Value;
        this.softPrice = data.GetInt("soft_price").Value;
        this.speed = data.GetFloat("speed").Value;

        new LogEventRequest()
            .SetEventKey("REQUEST_INVENTORY_ITEM")
            .SetEventAttribute("ITEM_ID", this.id)
            .SetEventAttribute("TYPE", "HERO")
            .Send((response) =>
            {
                if (response.HasErrors)
                {
                    this.hasChar = false;
                }
                else
                {
                    this.hasChar = true;
                }

                if (onDataLoaded != null)
                    onDataLoaded(this);
            });

        // dataLoaded turns true as soon as the request goes out; hasChar and onDataLoaded follow
        // only when the reply arrives.
        dataLoaded = true;
    }

    public IEnumerator LoadItem()
    {
        // Polls every 0.1 s until player data and hero metadata exist; loops forever if either
        // never loads.
        while (!Singleton<PlayerData>.Instance.dataLoaded || Singleton<MetaData>.Instance.heroes == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Without an authenticated GameSparks session nothing loads, and dataLoaded stays false
        // after Refresh.
        if (GS.Authenticated)
        {
            switch (loadType)
            {
                case WeaponLoadType.EQUIPPED:
                    LoadData(Singleton<PlayerData>.Instance.equippedHero);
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
        dataLoaded = false;


        StartCoroutine(LoadItem());
    }
}
