/*
 * Holds one campaign's definition, taken by index from PlayerData's campaign list, and builds
 * LevelData objects from it. SetupCampaign must run first: it caches the raw campaign entry and
 * its id. GetLevelData needs both, to read level definitions and to look up the player's saved
 * scores. It merges the saved star flags with the level's powers, name and unlock requirements.
 */
using GameSparks.Core;
using System;
using UnityEngine;

public class CampaignData : MonoBehaviour {

    public string ID;
    public int campaignNumber;
    public string campaignName;
    public string mapResource;
    private GSData data;
    public int levelCount;
    
    public System.Action onDataLoaded;

    public void SetupCampaign(int _id)
    {
        campaignNumber = _id;
        // The index is used both as campaignNumber and as the position in PlayerData's campaign
        // data.
        data = PlayerData.Instance.campaignData[_id];

        // The id is nested as _id.$oid in the campaign entry. The same string later forms part of
        // the key for saved level lookups.
        ID = data.GetGSData("_id").GetString("$oid");
        campaignName = data.GetString("name");
        mapResource = data.GetString("map_resource");
        levelCount = data.GetGSDataList("level").Count;

        if (onDataLoaded != null)
            onDataLoaded();
	}

    public LevelData GetLevelData(int levelID)
    {
        LevelData currentData = new LevelData();

        PlayerData.LevelQuery levelQuery;
        levelQuery = new PlayerData.LevelQuery();
        levelQuery.campaignID = ID;
        levelQuery.levelID = levelID;

        //SAVED DATA
        GSData savedData = new GSData();
        // Saved results are keyed by campaign id and level index together. A level with no saved
        // entry gets three false stars.
        if (PlayerData.Instance.savedLevelData.ContainsKey(levelQuery))
        {
            savedData = PlayerData.Instance.savedLevelData[levelQuery];
            // Score holds three comma-separated booleans, e.g. "true,false,false" gives star =
            // {true, false, false}. Fewer than three parts throws.
            string[] stars = savedData.GetString("Score").Split(',');
            currentData.star = new bool[] { Convert.ToBoolean(stars[0]), Convert.ToBoolean(stars[1]), Convert.ToBoolean(stars[2]) };
        }
        else
        {
            //MAKE SURE CURRENT DATA IS IS STANDARD
            currentData.star = new bool[3];
        }


        //DATA
        GSData level = this.data.GetGSDataList("level")[levelID];
        currentData.levelName = level.GetString("name");
        currentData.id = levelID;
        // Each level entry needs day, night and nightmare powers; a missing one throws.
        currentData.dayPower = level.GetGSData("day").GetInt("power").Value;
        currentData.nightPower = level.GetGSData("night").GetInt("power").Value;
        currentData.nightmarePower = level.GetGSData("nightmare").GetInt("power").Value;
        currentData.campaignPrefix = this.data.GetString("prefix");

        // Requirement stays null when the level lists none, which isLocked treats as unlocked.
        if (level.ContainsKey("requirement"))
            currentData.requirement = level.GetIntList("requirement").ToArray();

        currentData.campaignID = this.data.GetGSData("_id").GetString("$oid");

        return currentData;
    }
}
