/*
 * Chooses and displays the three daily missions. Start reads the saved mission IDs. If all three
 * are zero it draws a new random set and saves their IDs. Otherwise it rebuilds the list by
 * treating each saved ID as a one-based index into missions. Either path then calls SetUpCard on
 * every card. UpdateCards fills one card's texts, capped progress bar and reward marker from
 * listMissions and the name-keyed tick counts in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyMissions : MonoBehaviour
{
    public DailyMissionCard[] dailyMissionCards;
    public DailyMissionData dailyMissionsData;
    public GameObject popUpReward;

    public Missions[] missions;

    public List<Missions> listMissions;

    [HideInInspector]
    public int mission1;
    [HideInInspector]
    public int mission2;
    [HideInInspector]
    public int mission3;

    float progressBarMission;
    int tick;

    private void Start()
    {
        mission1 = PlayerPrefs.GetInt("Mission1", 0);
        mission2 = PlayerPrefs.GetInt("Mission2", 0);
        mission3 = PlayerPrefs.GetInt("Mission3", 0);

        // All three zero means nothing is saved yet, so a missionID of 0 would look the same as no
        // selection.
        if (mission1 == 0 && mission2 == 0 && mission3 == 0)
        {
            ShuffleMissions();
        }
        else
        {
            // Saved IDs are one-based here: ID 3 reloads missions[2]. A reload restores the same
            // mission only if each missionID equals its array index plus one.
            NoShuffleUpdate(mission1 -1 , mission2 -1 , mission3 -1);
        }
    }

    public void ShuffleMissions()
    {
        listMissions.Clear();
        dailyMissionsData.ResetReward();
        for (int i = 0; i < 3; i++)
        {
            // The integer Random.Range excludes its upper bound, giving 0 to Length-1. The three
            // draws are independent, so one mission can appear more than once.
            listMissions.Add(missions[Random.Range(0, missions.Length)]);
        }

        // What gets saved is missionID, not the array index that was drawn.
        mission1 = listMissions[0].missionID;
        mission2 = listMissions[1].missionID;
        mission3 = listMissions[2].missionID;

        for (int i = 0; i < dailyMissionCards.Length; i++)
        {
            dailyMissionCards[i].SetUpCard();
        }

        PlayerPrefs.SetInt("Mission1", mission1);
        PlayerPrefs.SetInt("Mission2", mission2);
        PlayerPrefs.SetInt("Mission3", mission3);
    }

    public void NoShuffleUpdate(int mission1, int mission2, int mission3)
    {
        // Appends without clearing, so the entries line up with cards 0 to 2 only if listMissions
        // started empty.
        listMissions.Add(missions[mission1]);
        listMissions.Add(missions[mission2]);
        listMissions.Add(missions[mission3]);

        for (int i = 0; i < dailyMissionCards.Length; i++)
        {
            dailyMissionCards[i].SetUpCard();
        }
    }

    public void UpdateCards(int cardNumber, Text titleText, Text missionText, Text infoText, Text reward1Text, Text reward2Text, Text tickText, Image progressBar, GameObject fade, GameObject reward)
    {
        titleText.text = listMissions[cardNumber].missionName;
        missionText.text = listMissions[cardNumber].missionInfo;
        infoText.text = listMissions[cardNumber].missionInfo2;
        reward1Text.text = listMissions[cardNumber].reward1.ToString();
        reward2Text.text = listMissions[cardNumber].reward2.ToString();

        tick = PlayerPrefs.GetInt(listMissions[cardNumber].missionName, 0);
        // Progress is capped for display: 7 ticks against a total of 5 shows 5/5, a full bar and
        // the fade overlay.
        if (tick >= listMissions[cardNumber].totalTick)
        {
            fade.SetActive(true);
            tick = listMissions[cardNumber].totalTick;
        }
        else
        {
            fade.SetActive(false);
        }

        // Used as the bar's x scale and expects totalTick above zero; for example, 3 ticks of 5
        // gives 0.6.
        progressBarMission = ((float)tick / listMissions[cardNumber].totalTick);
        progressBar.transform.localScale = new Vector3(progressBarMission, 1, 1);
        tickText.text = tick.ToString() + "/" + listMissions[cardNumber].totalTick.ToString();

        // Card 0, 1 and 2 check reward1, reward2 and reward3 respectively, and the marker shows
        // only when that value is 2.
        if ((dailyMissionsData.reward1 == 2 && cardNumber == 0) || (dailyMissionsData.reward2 == 2 && cardNumber == 1) || (dailyMissionsData.reward3 == 2 && cardNumber == 2))
        {
            reward.SetActive(true);
        }
        else { reward.SetActive(false); }
    }

    /// <summary>
    /// Serializable so the missions array can be filled in the Inspector. missionName is also the
    /// PlayerPrefs key for the mission's progress.
    /// </summary>
    [System.Serializable]
    public class Missions
    {
        public string missionName;
        public string missionInfo;
        public string missionInfo2;
        public int missionID;
        public int totalTick;

        public int reward1;
        public int reward2;
    }
}
