/*
 * Shows the daily reward popup on Start when MetaData asks for a daily reward and the player has a
 * display name. SetupButtons fills one slot per item from dailyRewardData, enables the slot at
 * PlayerData.lastDailyReward and remembers it as holdIndex. GetReward then triggers the reward,
 * waits a second, plays feedback for that slot and closes.
 */
using System.Collections;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Platforms;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPopup : Popup
{
    public Text bodyText;
    public RewardItem[] items;

    [SerializeField]
    private GameObject popupParent;

    [SerializeField]
    ResourcesFeedback resourcesFeedback;
    public int holdIndex;

    void Start()
    {
        if (Singleton<MetaData>.Instance.requestDailyReward && Singleton<AccountData>.Instance.displayName.Length > 0)
        { 
            ShowPopup("Recompensas diárias");
        }
    }

    public void SetupButtons()
    {
        for (int i = 0; i < items.Length; i++)
        {
            // dailyRewardData needs at least as many entries as there are items.
            GSData data = Singleton<MetaData>.Instance.dailyRewardData[i];
            int type = 0;

            // The type strings map soft to 0, hard to 1 and chest to 2; any other string stays 0.
            switch (data.GetString("type"))
            {
                case "soft":
                    type = 0;
                    break;
                case "hard":
                    type = 1;
                    break;
                case "chest":
                    type = 2;
                    break;
                default:
                    break;
            }

            items[i].SetValues(i, data.GetInt("value").ToString(), type);

            Debug.Log("CHECKING BUTTONS: " + i + " " +  Singleton<PlayerData>.Instance.lastDailyReward);

            // With lastDailyReward 2, slots 0 and 1 are disabled, slot 2 is enabled and held, and
            // later slots are left as they were.
            if (i == Singleton<PlayerData>.Instance.lastDailyReward)
            {
                this.items[i].EnableButton();
                holdIndex = i;

            }
            else if (i < Singleton<PlayerData>.Instance.lastDailyReward)
            {
                this.items[i].DisableButton(type);
            }
        }
    }

    public void ShowPopup(string bodyText)
    {
        popupParent.SetActive(true);
        SetupButtons();
    }

    public void Close()
    {
        ClosePopup();
    }

    IEnumerator IEGetReward()
    {
        Singleton<PlayerData>.Instance.TriggerDailyReward();

        // The feedback and closing follow one second of scaled time after TriggerDailyReward is
        // called.
        yield return new WaitForSeconds(1);

        FeedBackReward(holdIndex);  

        Close();


    }

    public void GetReward()
    {
        StartCoroutine(IEGetReward());
    }

    private void FeedBackReward(int index)
    {
        // Only soft (0) and hard (1) rewards get currency feedback, from the slot's icon of its type;
        // a chest closes with no animation.
        if (items[index].type == 0)
        {
            resourcesFeedback.ShowFeedback(items[index].icons[items[index].type].transform.position, CurrencyType.COIN);
        }    
        
        if(items[index].type == 1)
        {
            resourcesFeedback.ShowFeedback(items[index].icons[items[index].type].transform.position, CurrencyType.CARTRIDGE);

        }
    }
}
