/*
 * Provides shared static instances of the player data models, and the requests that fill them from
 * GameSparks server events. GeneralData.Refresh fetches all player data and hands the same script
 * data to the daily quests and match models. Each model reads its own part under the playerData
 * key. DailyQuestsData also sends quest collection and rebuilds its quest list from the reply.
 */
using GameSparks.Api.Requests;
using GameSparks.Core;
using System.Linq;

public static class DataModels
{
    /// <summary>
    /// Single shared instances; replies to other events, such as match results, write into these
    /// same objects.
    /// </summary>
    public static GeneralData GeneralData = new GeneralData();
    public static DailyQuestsData DailyQuests = new DailyQuestsData();
    public static MatchData MatchData = new MatchData();
}

public class GeneralData
{
    public void Refresh(System.Action onRefresh = null)
    {
        new LogEventRequest()
            .SetEventKey("REQUEST_PLAYER_DATA")
            .Send(x =>
            {
                // On error only the log is written and onRefresh is not called.
                if (x.HasErrors)
                {
                    UnityEngine.Debug.Log("<color=red>ERROR:</color> " + x.JSONString);
                    return;
                }

                DataModels.DailyQuests.FromGSData("playerData", x.ScriptData);
                DataModels.MatchData.FromGSData("playerData", x.ScriptData);

                if (onRefresh != null) onRefresh();
            });
    }
}

public class DailyQuestsData
{
    public Quest[] Quests { get; private set; }

    public void CollectQuestRequest(int index, System.Action<int> onRefresh = null)
    {
        // In the callback the loading modal is closed whether or not the request succeeded, and
        // onRefresh receives the index either way.
        Modals.ShowLoading("collectingRewards");

        new LogEventRequest().SetEventKey("COLLECT_QUEST")
            .SetEventAttribute("index", index)
            .Send(x =>
            {
                if (x.HasErrors)
                {
                    UnityEngine.Debug.Log("<color=red>ERROR:</color> " + x.JSONString);
                }
                else
                {
                    UnityEngine.Debug.Log("<color=cyan>COLLECT_QUEST - SUCCESS:</color> " + x.JSONString);

                    FromGSData("playerData", x.ScriptData);
                    CurrencyManager.Instance.UpdateCurrency();
                }


                if (Modals.Instance.onLoadEnded != null)
                    Modals.Instance.onLoadEnded();

                if (onRefresh != null)
                    onRefresh(index);
            });
    }

    public void FromGSData(string key, GSData gsData)
    {
        // Returns without change when quests are absent, so Quests keeps its last list and stays
        // null until one arrives.
        if (!gsData.GetGSData(key).ContainsKey("quests"))
            return;

        // Every quest entry needs all five numeric and boolean fields. A missing one makes Value
        // throw before the assignment, leaving Quests unchanged.
        Quests = gsData.GetGSData(key).GetGSDataList("quests")
            .Select(x => new Quest(
                x.GetString("type"),
                x.GetInt("progress").Value,
                x.GetInt("maxProgress").Value,
                x.GetInt("coin").Value,
                x.GetInt("cartridge").Value,
                x.GetBoolean("hasEarned").Value
                )).ToArray();
    }
}

/// <summary>
/// Snapshot of one quest as read from the server; its values are set only through the constructor.
/// </summary>
public struct Quest
{
    public Quest(string type, int progress, int maxProgress, int coin, int cartridge, bool hasEarned)
    {
        Type = type;

        Progress = progress;
        MaxProgress = maxProgress;

        Coin = coin;
        Cartridge = cartridge;

        HasEarned = hasEarned;
    }

    public string Type { get; private set; }

    public int Progress { get; private set; }
    public int MaxProgress { get; private set; }

    public int Coin { get; private set; }
    public int Cartridge { get; private set; }

    public bool HasEarned { get; private set; }
}
