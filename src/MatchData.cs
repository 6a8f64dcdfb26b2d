/*
 * Tracks the current match mode and daily win progress, and reports match results to the server.
 * SetCurrentMatchType should run before SendMatchResult, because the mode's name is sent along
 * with the kill count. The result reply refreshes the shared daily quests. Daily wins are read
 * only when GeneralData passes player data to FromGSData.
 */
using UnityEngine;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Core;

public class MatchData
{
    public int DailyWins { get; private set; }
    public bool HasEarned { get; private set; }

    public enum MatchType
    {
        Mode1x1,
        Mode2x2,
        BattleRoyale,
    }

    /// <summary>
    /// Holds Mode1x1, the enum's first value, until a mode is set.
    /// </summary>
    private MatchType currentMatchType;

    public void SetCurrentMatchType(int modeId)
    {
        switch (modeId)
        {
            case 1:
                currentMatchType = MatchType.Mode1x1;

                break;
            case 2:
                currentMatchType = MatchType.Mode2x2;

                break;
            case 3:
                currentMatchType = MatchType.BattleRoyale;

                break;
            // Any id other than 1, 2 or 3 falls back to 1x1, e.g. 0 and 4 both select Mode1x1.
            default:
                currentMatchType = MatchType.Mode1x1;

                break;
        }

        Debug.Log(currentMatchType.ToString());
    }

    public void SendMatchResult(int killCount)
    {
        new LogEventRequest()
            .SetEventKey("MATCH_RESULT")
            .SetEventAttribute("killCount", killCount)
            .SetEventAttribute("matchType", currentMatchType.ToString())
            .Send(x =>
            {
                if (x.HasErrors)
                {
                    Debug.Log("<color=red>ERROR:</color> " + x.JSONString);
                    return;
                }

                Debug.Log("<color=cyan>MATCH_RESULT - SUCCESS:</color> " + x.JSONString);

                DataModels.DailyQuests.FromGSData("playerData", x.ScriptData);
            });
    }

    public void FromGSData(string key, GSData gsData)
    {
        // Without a dailyWins entry both values keep their last state.
        if (!gsData.GetGSData(key).ContainsKey("dailyWins"))
            return;

        DailyWins = gsData.GetGSData(key).GetGSData("dailyWins").GetInt("wins").Value;
        HasEarned = gsData.GetGSData(key).GetGSData("dailyWins").GetBoolean("hasEarned").Value;
    }
}
