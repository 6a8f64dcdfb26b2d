/*
 * Holds the player's equipment choices and campaign progress, loaded through server log events.
 * UpdateData sends two independent requests. One fills the equipped hero, weapon and skins. The
 * other fills campaignData, then calls LoadLevelData per campaign to cache level records in
 * savedLevelData, keyed by campaign and level. EquipItem and BeatLevel send changes and then
 * reload, and the getters read the cached data.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class PlayerData : Singleton<PlayerData>
{
    public System.Action OnDataLoaded;
    public System.Action OnCustomizationSaved;

    public GSData loadedData;
    public bool dataLoaded = false;

    public string equippedHero;
    public string equippedHeroSkin;

    public string equippedWeapon;
    public string equippedWeaponSkin;

    public List<string> WeaponInventory;
    public System.Action onWeaponsLoaded;

    public System.Action campaignLoaded;
    public System.Action onLevelDataLoaded;
    public System.Action onLevelProgressSaved;
    public GSData[] campaignData;
    public string[] unlockedCampaignIDs;

    public LevelData levelToStart;

    public GSData meleeData;

    public int lastDailyReward;

    public Dictionary<LevelQuery, GSData> savedLevelData = new Dictionary<LevelQuery, GSData>();

    /// <summary>
    /// Used as a dictionary key; struct default equality compares both fields by value, so queries
    /// built from the same ids match.
    /// </summary>
    public struct LevelQuery
    {
        public string campaignID;
        public int levelID;

        public LevelQuery(string _campaignID, int _levelID)
        {
            campaignID = _campaignID;
            levelID = _levelID;
        }
    }

    /// <summary>
    /// Matches levelToStart.campaignID against each campaign's _id.$oid and returns that campaign's
    /// level at index levelToStart.id. Returns null when campaigns are not loaded or none match;
    /// levelToStart must be set.
    /// </summary>
    public GSData GetLevelToStartCampaign()
    {
        if (campaignData != null)
        {
            for (int i = 0; i < campaignData.Length; i++)
            {
                if (campaignData[i].GetGSData("_id").GetString("$oid") == levelToStart.campaignID)
                {
                    return campaignData[i].GetGSDataList("level")[levelToStart.id];
                }
            }
        }

        return null;
    }

    public GSData GetActiveCampaign()
    {
        if (levelToStart != null)
        {
            for (int i = 0; i < campaignData.Length; i++)
            {
                if (campaignData[i].GetGSData("_id").GetString("$oid") == levelToStart.campaignID)
                {
                    return campaignData[i];
                }
            }
        }

        return null;
    }


    public void UpdateData()
    {

        // The two requests below answer in any order, so OnDataLoaded and campaignLoaded fire
        // independently; dataLoaded tracks only the campaign answer.
        WeaponInventory = new List<string>();

        new LogEventRequest().SetEventKey("REQUEST_RUNTIME_COLLECTION").SetEventAttribute("COLLECTION_NAME", "playerData")
        .Send((response) => {
            if (!response.HasErrors)
            {
                GSData data = response.ScriptData.GetGSData("data");

                equippedHero = data.GetString("hero");
                equippedHeroSkin = data.GetString("hero_skin");
                equippedWeapon = data.GetString("weapon");
                equippedWeaponSkin = data.GetString("weapon_skin");
                loadedData = data;

                if (OnDataLoaded != null)
                {
                    OnDataLoaded();
                }

                if (onWeaponsLoaded != null)
                    onWeaponsLoaded();

            }
            else
            {
                Debug.Log("Error Loading Player Data...");
            }
        });


        new LogEventRequest().SetEventKey("REQUEST_RUNTIME_COLLECTION").SetEventAttribute("COLLECTION_NAME", "campaignData")
        .Send((response) => {
            if (!response.HasErrors)
            {
                GSData data = response.ScriptData.GetGSData("data");


                campaignData = data.GetGSDataList("campaign").ToArray();
                // Only the last-listed campaign is flagged, so its answer raises onLevelDataLoaded
                // whatever order the answers arrive in; with no campaigns it is never raised.
                for (int i = 0; i < campaignData.Length; i++)
                    LoadLevelData(campaignData[i].GetGSData("_id").GetString("$oid"), i == campaignData.Length - 1);

                dataLoaded = true;

                if (campaignLoaded != null)
                {
                    campaignLoaded();
                }

            }
            else
            {
                Debug.Log("Error Loading Player Data...");
            }
        });
    }

    /// <summary>
    /// Slots not passed are sent as the literal string "NULL". The loading modal closes on any
    /// answer, error or not, and UpdateData then reloads everything.
    /// </summary>
    public void EquipItem(string chosenWeapon = "NULL", string chosenWeaponSkin = "NULL", string chosenChar = "NULL", string chosenCharSkin = "NULL") {
        
        Modals.ShowLoading("Fazendo mudança...");

        //send request to update/s
        new LogEventRequest().SetEventKey("EQUIP_ITEM")
            .SetEventAttribute("WEAPON_ID", chosenWeapon)
            .SetEventAttribute("WEAPON_SKIN_ID", chosenWeaponSkin)
            .SetEventAttribute("HERO_ID", chosenChar)
            .SetEventAttribute("HERO_SKIN_ID", chosenCharSkin)
            .Send((response) => {

                if (Singleton<Modals>.Instance.onLoadEnded != null)
                {
                    Singleton<Modals>.Instance.onLoadEnded();
                }

                UpdateData();
            });
    }

    public void LoadLevelData(string campaignID, bool isLastCampaign) {

        new LogEventRequest().SetEventKey("REQUEST_BEAT_LEVEL")
        .SetEventAttribute("CAMPAIGN_ID", campaignID)
        .Send((response) => {
        if(!response.HasErrors) {
            List<GSData> data = response.ScriptData.GetGSDataList("BeatenLevels");
    
            Debug.Log("loading level data " + campaignID);
    
            foreach(var item in data){
                LevelQuery lq = new LevelQuery(item.GetString("CampaignID"), (int)item.GetInt("LevelID"));
                // A level already cached is replaced by the fresh record; entries are never
                // removed.
                if(!savedLevelData.ContainsKey(lq)){
                    savedLevelData.Add(lq, item);
                }
                else{
                    savedLevelData[lq] = item;
                }
            }
        }
        else {
            Debug.LogError("Error loading level data");
        }

        // Honoured even after an error, so listeners are still released.
        if(isLastCampaign == true){
           if(onLevelDataLoaded != null) {
                 onLevelDataLoaded();
            } 
        }
        
        });
    }

    /// <summary>
    /// Returns null, with an error log, for any level not in savedLevelData, including levels whose
    /// campaign has not answered yet.
    /// </summary>
    public GSData FindLevelData(string _campaignID, int _levelID)
    {
        LevelQuery lq = new LevelQuery(_campaignID, _levelID);
        if(savedLevelData.ContainsKey(lq))
        {
            return savedLevelData[lq];
        }
        Debug.LogError("No Campaign Level found");
        return null;
    }

    public void BeatLevel(string campaignID, int levelID, int difficultyBeat, bool star1, bool star2, bool star3) {

        Debug.Log("Saving level: " + campaignID + " " + levelID + " " + difficultyBeat + " " + star1 + " " + star2 + " " + star3);
        // Booleans go through bool.ToString, so the server receives "True" or "False"; the
        // difficulty is sent as text and the level id as a number.
        new LogEventRequest().SetEventKey("BEAT_LEVEL")
        .SetEventAttribute("CAMPAIGN_ID", campaignID)
        .SetEventAttribute("LEVEL_ID", levelID)
        .SetEventAttribute("DIFFICULTY_BEAT", difficultyBeat.ToString())
        .SetEventAttribute("STAR_2", star2.ToString())
        .SetEventAttribute("STAR_3", star3.ToString())
        .SetEventAttribute("STAR_1", star1.ToString())
        .Send((response) => {
        if(response.HasErrors) {
            Debug.LogError("Error saving level");
        }

        // Reloads only this campaign, flagged as last so onLevelDataLoaded fires.
        // onLevelProgressSaved is raised straight after, before that reload answers and even when
        // saving failed.
        LoadLevelData(campaignID, true);

        if(onLevelProgressSaved != null)
        {
            onLevelProgressSaved();
        }
        });
    }

    public void TriggerDailyReward(){
        new LogEventRequest().SetEventKey("TRIGGER_DAILY_REWARD")
        .Send((response) => {
        if(response.HasErrors) {
            Debug.LogError("Could not trigger reward");
        }
        else{
            Debug.Log("Reward triggered sucessfully!");
            // On success the pending-reward flag is cleared locally and the currency is refreshed.
            Singleton<MetaData>.Instance.requestDailyReward = false;
            Singleton<CurrencyManager>.Instance.UpdateCurrency();
        }

        });
    }
}
