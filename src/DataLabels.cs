/*
 * Fills a UI Text with one piece of the chosen level's data, picked by the type field: the level
 * name, a localized campaign name, or one of three objectives read from the campaign's GameSparks
 * data. Objectives are built by GetTextByID from each entry's "type" id and "tick" count. The fill
 * runs as a coroutine from Unity's Start and again from every OnEnable, so the label is refreshed
 * each time the object is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using GameSparks.RT;

public class DataLabels : MonoBehaviour
{
    public enum DataLabelType { MISSION_NAME, MISSION_OBJECTIVE1, MISSION_OBJECTIVE2, MISSION_OBJECTIVE3, CAMPAIGN_NAME }

    public Text text;
    public DataLabelType type;

    IEnumerator Start()
    {
        // Defers the read by at least one frame after activation.
        yield return new WaitForSeconds(0.01f);

        if(text == null)
        {
            text = this.GetComponent<Text>();
        }

        // Fetched for every label type, even the two that do not use it.
        var campaignData = Singleton<PlayerData>.Instance.GetLevelToStartCampaign();

        switch (type)
        {
            case DataLabelType.MISSION_NAME:
                text.text = Singleton<PlayerData>.Instance.levelToStart.levelName;
                break;

            case DataLabelType.MISSION_OBJECTIVE1:
                // Each objective entry is a GSData object holding a string "type" and an integer
                // "tick"; the tick is narrowed to int.
                text.text = GetTextByID(campaignData.GetGSData("main_mission").GetString("type"), (int)campaignData.GetGSData("main_mission").GetInt("tick"));
                break;

            case DataLabelType.MISSION_OBJECTIVE2:
                text.text = GetTextByID(campaignData.GetGSData("secundary_mission1").GetString("type"), (int)campaignData.GetGSData("secundary_mission1").GetInt("tick"));
                break;

            case DataLabelType.MISSION_OBJECTIVE3:
                text.text = GetTextByID(campaignData.GetGSData("secundary_mission2").GetString("type"), (int)campaignData.GetGSData("secundary_mission2").GetInt("tick"));
                break;

            case DataLabelType.CAMPAIGN_NAME: 
                // The stored campaign name is used as a localization key.
                text.text = ScriptLocalization.Get(Singleton<PlayerData>.Instance.GetActiveCampaign().GetString("name"));
                break;
        }
    }

    void OnEnable()
    {
        // On the first activation OnEnable runs before Unity's own Start call, so the label is
        // filled twice at that point.
        StartCoroutine(Start());
    }

    /// <summary>
    /// Puts a localized verb and noun around the tick count; for example, "KILL_ALL" with tick 10
    /// gives Get("Kill") + " 10 " + Get("Zombies"). "WALK_METERS" ignores the tick, "COMPLETED"
    /// returns a fixed unlocalized word, and any other id yields "NOT FOUND".
    /// </summary>
    public string GetTextByID(string id, int tick)
    {
        switch (id)
        {
            case "KILL_ALL":
                return ScriptLocalization.Get("Kill") + " " + tick.ToString() + " "+ ScriptLocalization.Get("Zombies");
            case "KILL_BOSS":
                return ScriptLocalization.Get("Kill") + " " + tick.ToString() + " "+ ScriptLocalization.Get("Boss");
            case "WALK_METERS":
                return ScriptLocalization.Get("Specific point");
            case "SURVIVE_TIME":
                return ScriptLocalization.Get("Survival") + " " + tick.ToString() + " " + ScriptLocalization.Get("Seconds");
            case "FINISH_TIME":
                return ScriptLocalization.Get("Finish") + " " + tick.ToString() + " " + ScriptLocalization.Get("Seconds");
            case "RESCUE_SURVIVOR":
                return ScriptLocalization.Get("Rescue") + " " + tick.ToString() + " " + ScriptLocalization.Get("Survivals");
            case "DESTROY_OBJ":
                return ScriptLocalization.Get("Destroy") + " " + tick.ToString() + " " + ScriptLocalization.Get("Objects");
            case "COLLECT_OBJ":
                return ScriptLocalization.Get("Collect") + " " + tick.ToString() + " " + ScriptLocalization.Get("Objects");
            case "COMPLETED":
                return "Completo"; 

        }

        return "NOT FOUND";
    }
}
