/*
 * Handles the end of a time-trial run: it formats the trial time, marks the level's trial as done,
 * and keeps a per-level best time in PlayerPrefs. It is disabled online.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrialUI : MonoBehaviour
{
    HudManager hudManager;

    public GameObject recordText;

    public Text timeCount;

    public float bestTime;
    public int levelID;

    private void Awake()
    {
        if (!PhotonNetwork.offlineMode)
        {
            enabled = false;
        }
    }

    public void StartSetup(HudManager hud)
    {
        hudManager = hud;

        levelID = Singleton<PlayerData>.Instance.levelToStart.id;
        // A value of 0 means no best time has been saved yet.
        bestTime = PlayerPrefs.GetFloat("bestTimeTrial" + levelID, 0.0f);
    }

    public void CompleteTrial()
    {
        hudManager.trialScreen.SetActive(true);
        UpdateTrialTimeEnd();
        PlayerPrefs.SetInt("TimeTrial" + levelID, 1);

        // A faster time, or any time when no record exists, is saved and shows the record text;
        // for example, a bestTime of 0 and a run of 95 s takes the second branch.
        if (hudManager.missionManager.currentTimeTrial < bestTime)
        {
            recordText.SetActive(true);
            PlayerPrefs.SetFloat("bestTimeTrial" + levelID, hudManager.missionManager.currentTimeTrial);
        }
        else if (bestTime == 0.0f)
        {
            recordText.SetActive(true);
            PlayerPrefs.SetFloat("bestTimeTrial" + levelID, hudManager.missionManager.currentTimeTrial);
        }
    }

    public void UpdateTrialTimeEnd()
    {
        // For example, 125.7 s gives minutes 2 and seconds 5, shown as "2:05".
        int minutes = Mathf.FloorToInt(hudManager.missionUI.missionsManager.currentTimeTrial / 60F);
        int seconds = Mathf.FloorToInt(hudManager.missionUI.missionsManager.currentTimeTrial - minutes * 60);
        string trialTimeTextTime = string.Format("{0:0}:{1:00}", minutes, seconds);

        hudManager.missionUI.trialTimeText.text = trialTimeTextTime;
        timeCount.text = trialTimeTextTime;
    }
}
