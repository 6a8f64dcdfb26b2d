/*
 * Drives the three daily quest cards and the countdown to the next UTC midnight. Cards are filled
 * from DataModels.DailyQuests.Quests at indices 0 to 2 on enable, on start, after a refresh and
 * after each collection. A card click arrives at OnClickedCollectReward, which sends
 * CollectQuestRequest for a finished, unearned quest. Its callback CompletedQuests shows reward
 * feedback, logs analytics and redraws the cards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static DataModels;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestsHandler : MonoBehaviour
{
    [SerializeField] private DailyQuestCard[] dailyQuestCards;
    [SerializeField] private Text timerText;

    private IEnumerator coroutineUpdateTime;
    /// <summary>
    /// Created lazily and kept, so OnDisable stops the same iterator OnEnable started, and
    /// re-enabling resumes it with its midnight target intact.
    /// </summary>
    private IEnumerator CoroutineUpdateTime
    {
        get
        {
            if (coroutineUpdateTime == null)
            {
                coroutineUpdateTime = WaitUpdateTime();
            }

            return coroutineUpdateTime;
        }
        set
        {
            coroutineUpdateTime = value;
        }
    }

    private void OnEnable()
    {
        StartCoroutine(CoroutineUpdateTime);
        SetupQuests();
    }

    private void OnDisable()
    {
        StopCoroutine(CoroutineUpdateTime);
    }

    private void Start()
    {
        SetupQuests();
        // Assumes at least three cards; each card's click is routed to this handler.
        for (int i = 0; i < 3; i++)
        {
            dailyQuestCards[i].onClickedQuest = OnClickedCollectReward;
        }
    }

    private IEnumerator WaitUpdateTime()
    {
        // Counts down to the start of the next UTC day, updating once a second in real time, so a
        // zero timescale does not stop it.
        DateTime midnight = DateTime.UtcNow.Date.AddDays(1);
        while (true)
        {
            TimeSpan ts = midnight - DateTime.UtcNow;
            // Once that midnight has passed the quests are refreshed and the countdown goes on to
            // the next one.
            if (ts.TotalSeconds < 0)
            {
                timerText.text = "0:00:00";
                DataModels.GeneralData.Refresh(DailyQuestsRefreshed);
                midnight = DateTime.UtcNow.Date.AddDays(1);
            }
            else
            {
                // Hours stay below 24 here, e.g. 5 h 3 min 9 s shows as 5:03:09.
                timerText.text = string.Format("{0:0}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
            }

            yield return new WaitForSecondsRealtime(1f);
        }
    }

    private void DailyQuestsRefreshed()
    {
        Debug.Log("DailyQuestsRefreshed");
        SetupQuests();
    }

    private void SetupQuests()
    {
        for (int i = 0; i < 3; i++)
        {
            Quest quest = DataModels.DailyQuests.Quests[i];
            dailyQuestCards[i].SetupCard(quest);
        }
    }

    private void OnClickedCollectReward(int index)
    {
        Quest quest = DataModels.DailyQuests.Quests[index];
        // Checked again so a click only sends a request for a quest that is complete and unearned.
        if (!quest.HasEarned && quest.Progress >= quest.MaxProgress)
        {
            DataModels.DailyQuests.CollectQuestRequest(index, CompletedQuests);
        }
    }

    private void CompletedQuests(int index)
    {
        // Feedback and analytics run only if the quest is now earned; the cards are redrawn either
        // way.
        if (DataModels.DailyQuests.Quests[index].HasEarned)
        {
            Modals.ShowResourcesFeedback(dailyQuestCards[index].CoinPos, CurrencyType.COIN);
            Modals.ShowResourcesFeedback(dailyQuestCards[index].CartridgePos, CurrencyType.CARTRIDGE);

            var eventData = new Dictionary<string, int>()
            {
                {"QUEST_ID", index},
            };

            Singleton<Analytics>.Instance.RegisterEvent("QUEST_COMPLETED", eventData);
        }

        SetupQuests();
    }
}
