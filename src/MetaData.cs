/*
 * Caches game metadata fetched through server log events: weapons, heroes and their skins keyed by
 * the "$oid" string of each item's _id, match reward values from the daily-reward event, and
 * fame-level unlock requirements. UpdateAllMetadata resets a shared step counter and starts three
 * independent loads. The weapon and hero loads each fan out one skin request per item, and
 * onDataLoaded is raised when the counter reaches three. UpdateFameLevelMetadata reads the cached
 * dictionaries, so it belongs after that point.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using TMPro;
using GameSparks.Core;
using UnityEngine.UI;

public class MetaData : Singleton<MetaData>
{
    /// <summary>
    /// Filled only inside the weapon answer, so it is null until the first answer arrives.
    /// </summary>
    public Dictionary<string, GSData> weapons;
    /// <summary>
    /// Skin dictionaries are created empty before their request is sent, unlike weapons and heroes.
    /// </summary>
    public Dictionary<string, GSData> weaponSkin;

    public Dictionary<string, GSData> heroes;
    public Dictionary<string, GSData> heroesSkin;

    public List<GSData> levelMetaData;

    /// <summary>
    /// Set true by either the weapon or the hero answer, before skins and rewards arrive;
    /// onDataLoaded is the signal that everything is in.
    /// </summary>
    public bool dataLoaded = false;
    public System.Action onDataLoaded;
    public System.Action onFameDataLoaded;

    public List<GSData> dailyRewardData;
    public bool requestDailyReward;
    public System.Action onLevelDataLoaded;
    public int EXPReward1v1;
    public int goldReward1v1;

    public int EXPReward2v2;
    public int goldReward2v2;

    public List<int> goldRewardBR;
    public List<int> EXPRewardBR;

    public int defeatEXP;

    const int totalUpdateSteps = 3;
    private int updateStep = 0;
    /// <summary>
    /// The setter ignores the assigned value and adds one to updateStep, so "UpdateMetadataStep++"
    /// just counts up. Weapons and heroes each net +1 only after all their skin answers, and
    /// rewards add +1 once, so the sum reaches three exactly when all three loads finish. If one of
    /// the three main requests errors, its +1 never comes and onDataLoaded is not raised.
    /// </summary>
    private int UpdateMetadataStep {
        get { return updateStep; }
        set {
            updateStep++;
            if(updateStep >= totalUpdateSteps && onDataLoaded != null){
                onDataLoaded();
            }
        }
    }

    /// <summary>
    /// The counter is reset first because all three loads share it; a stale count could raise
    /// onDataLoaded early.
    /// </summary>
    public void UpdateAllMetadata(){
        updateStep = 0;
        UpdateWeaponMetadata();
        UpdateHeroesMetadata();
        UpdateRewardData();
    }

    public void UpdateWeaponMetadata() {

        //store and map the weapon metadata to a dictionary for easier coding.
        //esentially cache the weapon metadata to the client
        weaponSkin = new Dictionary<string, GSData>();

        new LogEventRequest().SetEventKey("REQUEST_WEAPON_DATA").Send((response) => {
            if (!response.HasErrors) {
                List<GSData> weaponData = response.ScriptData.GetGSDataList("weaponData");
                weapons = new Dictionary<string, GSData>();
                // Example: two weapons move updateStep down by 2 in this loop and up by 1 after
                // it, a net -1; the two skin answers then add 2, leaving the load's single +1.
                for (int i = 0; i < weaponData.Count; i++) {
                    string _id = weaponData[i].GetGSData("_id").GetString("$oid");
                    weapons.Add(_id, weaponData[i]);
                    // Each skin request holds the step back until its answer (refused or not) counts it.
                    updateStep--;
                    new LogEventRequest().SetEventKey("REQUEST_SKINS").SetEventAttribute("TYPE", "WEAPON").SetEventAttribute("ITEM_ID", _id).Send((metaResponse) => {

                        if (metaResponse.HasErrors) {
                            Debug.LogWarning("WEAPON SKIN METADATA: " + metaResponse.Errors.GetString("code"));
                        } else {
                            List<GSData> metaData = metaResponse.ScriptData.GetGSDataList("metaData");
                            for (int j = 0; j < metaData.Count; j++) {
                                // Skins from every weapon share one dictionary, so a skin id
                                // repeated across weapons makes Add throw.
                                weaponSkin.Add(metaData[j].GetGSData("_id").GetString("$oid"), metaData[j]);
                            }
                        }
                        UpdateMetadataStep++;

                    });

                }
                // Counted after the loop so all decrements come first; with zero weapons this
                // alone completes the weapon share.
                UpdateMetadataStep++;
                dataLoaded = true;
            } else {
                Debug.Log("Error Loading Weapon Data...");
            }
        });
    }

    public void UpdateHeroesMetadata() {

        heroesSkin = new Dictionary<string, GSData>();

        new LogEventRequest().SetEventKey("REQUEST_META_DATA").SetEventAttribute("NAME", "Hero").Send((response) => {
            if (!response.HasErrors) {
                List<GSData> heroData = response.ScriptData.GetGSDataList("metaData");
                heroes = new Dictionary<string, GSData>();
                for (int i = 0; i < heroData.Count; i++) {
                    string _id = heroData[i].GetGSData("_id").GetString("$oid");
                    heroes.Add(_id, heroData[i]);
                    // Each skin request holds the step back until its answer (refused or not) counts it.
                    updateStep--;
                    new LogEventRequest().SetEventKey("REQUEST_SKINS").SetEventAttribute("TYPE", "HERO").SetEventAttribute("ITEM_ID", _id).Send((metaResponse) => {

                        if (metaResponse.HasErrors) {
                            Debug.LogWarning("HERO SKIN METADATA: " + metaResponse.Errors.GetString("code"));
                        } else {
                            List<GSData> metaData = metaResponse.ScriptData.GetGSDataList("metaData");
                            for (int j = 0; j < metaData.Count; j++) {
                                heroesSkin.Add(metaData[j].GetGSData("_id").GetString("$oid"), metaData[j]);
                            }
                        }
                        UpdateMetadataStep++;

                    });

                }
                UpdateMetadataStep++;
                dataLoaded = true;
            } else {
                Debug.Log("Error Loading Weapon Data...");
            }
        });
    }

    public void UpdateRewardData() {

        new LogEventRequest().SetEventKey("REQUEST_DAILY_REWARD").Send((response) => {
            if (!response.HasErrors) {

                // Reward values live under data.properties, while requestReward and lastReward sit
                // directly on data.
                GSData data = response.ScriptData.GetGSData("data");

                dailyRewardData = data.GetGSData("properties").GetGSDataList("rewards");

                requestDailyReward = (bool)data.GetBoolean("requestReward");

                int? lastReward = data.GetInt("lastReward");

                // These (int) casts of nullable reads throw when a read yields null, which would
                // also skip the step count below.
                EXPReward1v1 = (int)data.GetGSData("properties").GetInt("1v1MatchEXPReward");

                EXPReward2v2 = (int)data.GetGSData("properties").GetInt("2v2MatchEXPReward");

                EXPRewardBR = new List<int>();
                EXPRewardBR = data.GetGSData("properties").GetIntList("BattleRoyaleReward");

                defeatEXP = (int)data.GetGSData("properties").GetInt("DefeatEXP");

                goldReward1v1 = (int)data.GetGSData("properties").GetInt("1v1MatchGoldReward");

                goldReward2v2 = (int)data.GetGSData("properties").GetInt("2v2MatchGoldReward");

                goldRewardBR = new List<int>();
                goldRewardBR = data.GetGSData("properties").GetIntList("BattleRoyaleGoldReward");

                // PlayerData.lastDailyReward is only overwritten when the server sends a value;
                // otherwise it keeps its earlier value.
                if (lastReward != null) {
                    Singleton<PlayerData>.Instance.lastDailyReward = (int)response.ScriptData.GetGSData("data").GetInt("lastReward");
                }

                UpdateMetadataStep++;
            } else {
                Debug.Log("Error Loading Daily reward Data...");
            }
        });
    }

    /// <summary>
    /// Must run after weapons and heroes are loaded, because it indexes those dictionaries
    /// directly.
    /// </summary>
    public void UpdateFameLevelMetadata() {

        levelMetaData = new List<GSData>();

        new LogEventRequest().SetEventKey("REQUEST_META_DATA").SetEventAttribute("NAME", "FameLevel").Send((response) => {
            if (!response.HasErrors) {
                levelMetaData = response.ScriptData.GetGSDataList("metaData");

                // Example: an entry with level 5 and weapon [a, b] stores requirement 5 in the
                // cached data of a and b; ids missing from the cache are skipped.
                for (int i = 0; i < levelMetaData.Count; i++) {
                    if (levelMetaData[i].ContainsKey("weapon")) {
                        List<string> weaponIDs = levelMetaData[i].GetStringList("weapon");
                        for (int j = 0; j < weaponIDs.Count; j++) {
                            if (weapons.ContainsKey(weaponIDs[j])) {
                                // The level is written into the cached item's own data, so readers
                                // of these dictionaries see it as a "requirement" field.
                                weapons[weaponIDs[j]].BaseData.Add("requirement", levelMetaData[i].GetInt("level"));
                            }
                        }
                    }

                    if (levelMetaData[i].ContainsKey("hero")) {
                        List<string> heroesIDs = levelMetaData[i].GetStringList("hero");
                        for (int j = 0; j < heroesIDs.Count; j++) {
                            if (heroes.ContainsKey(heroesIDs[j])) {
                                heroes[heroesIDs[j]].BaseData.Add("requirement", levelMetaData[i].GetInt("level"));
                            }
                        }
                    }

                    if (levelMetaData[i].ContainsKey("weapon_skin")) {
                        List<string> weaponSkinIDs = levelMetaData[i].GetStringList("weapon_skin");
                        for (int j = 0; j < weaponSkinIDs.Count; j++) {
                            if (weaponSkin.ContainsKey(weaponSkinIDs[j])) {
                                weaponSkin[weaponSkinIDs[j]].BaseData.Add("requirement", levelMetaData[i].GetInt("level"));
                            }
                        }
                    }

                    if (levelMetaData[i].ContainsKey("hero_skin")) {
                        List<string> heroSkinIDs = levelMetaData[i].GetStringList("hero_skin");
                        for (int j = 0; j < heroSkinIDs.Count; j++) {
                            if (heroesSkin.ContainsKey(heroSkinIDs[j])) {
                                heroesSkin[heroSkinIDs[j]].BaseData.Add("requirement", levelMetaData[i].GetInt("level"));
                            }
                        }
                    }
                }
            }

            // Raised whether or not the request succeeded.
            if (onFameDataLoaded != null) {
                onFameDataLoaded();
            }

        });
    }

}
