/*
 * Loads fame thresholds and bot names through two chained property requests. BOT_NAMES is
 * requested only after a successful FAME answer. onDataLoaded is raised once the bot answer
 * arrives, even if that answer failed. If FAME fails, nothing further is sent and onDataLoaded is
 * never raised.
 */
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class PropertiesData : Singleton<PropertiesData>
{
    public List<int> fameRequirements;
    public System.Action onDataLoaded;
    public string[] botNames;

    public void LoadData(){
        // Reset first so a failed request leaves an empty list rather than earlier values.
        fameRequirements = new List<int>();
        new LogEventRequest().SetEventKey("REQUEST_PROPERTIES").SetEventAttribute("SHORT_CODE", "FAME")
        .Send((response) => {
            if (!response.HasErrors)
            {
                GSData data = response.ScriptData.GetGSData("value");

                fameRequirements = data.GetIntList("requirements");

                new LogEventRequest().SetEventKey("REQUEST_PROPERTIES").SetEventAttribute("SHORT_CODE", "BOT_NAMES").Send((botResponse)=> {
                    if (!botResponse.HasErrors)
                    {
                        GSData botData = botResponse.ScriptData.GetGSData("value");
                        botNames = botData.GetStringList("Names").ToArray();
                    }
                    else
                    {
                        Debug.Log("Error Loading Properties Data...");
                    }

                    if(onDataLoaded != null)
                    {
                        onDataLoaded();
                    }
                });
            }
            else
            {
                Debug.Log("Error Loading Properties Data...");
            }
        });
    }
}
