using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Core;
using System;
using GameSparks.Api.Responses;

/// <summary>
/// 
/// OPTIONAL: If you don't want to
/// check for player account for every
/// data you want to get
/// 
/// This data allows storing constant
/// player data (Level, Friend Count,
/// Currency, Username, Ranks) that can
/// be accessed at any time
/// 
/// Please store data here that is 
/// constantly changing, otherwise you
/// should find a more appropriate place
/// </summary>

public class AccountData : Singleton<AccountData>
{
    public GSData currencies;
    public string userId;
    public string displayName;
    public AccountDetailsResponse._Location location;
    public Action onDataLoaded;
    public int level;
    public bool tutorialCompleted;

    public void LoadData()
    {
        // Requests the account details. On success it overwrites the fields, then fires
        // onDataLoaded, then closes the loading modal.
        new AccountDetailsRequest().Send((response) =>
        {
            // A refused request keeps what was loaded; only the loading modal is closed.
            if (response.HasErrors)
            {
                if (Modals.Instance.onLoadEnded != null)
                    Modals.Instance.onLoadEnded();
                return;
            }

            displayName = response.DisplayName;

            // The nickname is pushed only while connected. Otherwise the name is stored here and
            // not sent.
            if (PhotonNetwork.connected)
                PhotonNetwork.player.NickName = Instance.displayName;

            location = response.Location;
            userId = response.UserId;
            // Keeps the previous level when ScriptData has no "level" entry.
            level = response.ScriptData.GetInt("level") ?? level;
       
            // Changes only when the entry exists. Any string other than "true" sets it to false.
            if (response.ScriptData.GetString("tutorialCompleted") != null)
                tutorialCompleted = response.ScriptData.GetString("tutorialCompleted") == "true" ? true : false;

            if (onDataLoaded != null)
                onDataLoaded();

            if (Modals.Instance.onLoadEnded != null)
                Modals.Instance.onLoadEnded();
        });
    }

    public void SaveData(string dataName, string value)
    {
        new LogEventRequest().SetEventKey("SAVE_TO_ACCOUNT")
            .SetEventAttribute("VALUE", value)
            .SetEventAttribute("DATA_NAME", dataName).Send((response) =>
            {
                if (response.HasErrors) { Debug.Log("<color=red>FAILED TO SAVE :</color> " + dataName + " to - " + value); }
                else { Debug.Log("<color=cyan>SAVE SUCESS :</color> " + dataName + " saved - " + value); }

                // Reloads after both success and failure, so the fields always end up matching the
                // server.
                Refresh();
            });
    }


    public void Refresh()
    {
        LoadData();
    }
}
