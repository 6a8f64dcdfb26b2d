/*
 * Drives the offline mission HUD and the end-of-level flow. SetUp finds the MissionsManager and
 * wires its tick events to UpdateMissionText, its completion event to the victory sound and
 * EndMission, and the character's death to MissionFalied. EndMission waits 5.5 s. It then
 * completes the level (stars, saves, chest or trial screen, coin grant) or takes the failure path
 * when hp is 0 or below. The failure path shows the death screen after 2.5 s. Online, the
 * component disables itself in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionUI : MonoBehaviour
{
    [HideInInspector]
    public MissionsManager missionsManager;
    private HudManager hudManager;
    private SpawnOffline spawnOffice;
    private GameOverUI gameOverUI;
    public GameObject missionPanel;

    [Header("Icones")]
    public Image iconMission;
    public Image iconMission2;

    [Header("Missions")]
    public Image[] stars;
    public Image[] iconTapes;
    public GameObject mission2Obj;
    public GameObject missionTapeObj;
    public GameObject timeTrialTextObj;

    public Sprite starComplete;
    public Sprite starFailed;

    public GameObject buttonMenu;
    public GameObject buttonRestart;

    [Header("Missions Texts")]
    public Text missionCompleteText;
    [Header("Missions Texts")]
    public Text missionCompleteText2;

    public Text missionText;
    public Text missionText2;
    public Text missionText3;

    public Text mission1Text;
    public Text mission2Text;
    public Text mission3Text;

    public Text trialTimeText;

    bool secondary1MissionComplete;
    bool secondary2MissionComplete;

    /// <summary>
    /// A disabled MonoBehaviour does not receive Start, so online hudManager and gameOverUI stay
    /// unset until SetUp assigns hudManager.
    /// </summary>
    private void Awake()
    {
        if (!PhotonNetwork.offlineMode)
        {
            missionPanel.SetActive(false);
            enabled = false;
        }
    }

    private void Start()
    {
        hudManager = GetComponent<HudManager>();
        gameOverUI = GetComponent<GameOverUI>();

    }

    /// <summary>
    /// Each call adds the subscriptions again, so calling SetUp twice makes every handler run twice
    /// per event.
    /// </summary>
    public void SetUp()
    {
        missionsManager = FindObjectOfType<MissionsManager>();
        spawnOffice = FindObjectOfType<SpawnOffline>();
        hudManager = GetComponent<HudManager>();

        if (missionsManager != null)
        {
            missionText.text = missionsManager.GetMainMissionText();

            missionsManager.OnTick += UpdateMissionText;
            missionsManager.OnTickSecondary1 += UpdateMissionText;
            missionsManager.OnTickSecondary2 += UpdateMissionText;
            missionsManager.OnTickTrial += UpdateMissionText;

            // Handlers run in subscription order, so the victory sound plays before the end
            // sequence starts.
            missionsManager.OnMissionComplete += FinishMap;
            missionsManager.OnMissionComplete += EndMission;
        }

        // Subscribed even when no MissionsManager is found, but UpdateMissionText below
        // still reads it.
        hudManager.charModel.health.onDeath += MissionFalied;
        // Requires a DailyMissionManager on the same object.
        hudManager.onKillZombies += GetComponent<DailyMissionManager>().SaveTick;

        UpdateMissionText();
    }

    public void HideMission()
    {
        mission2Obj.SetActive(false);
        missionTapeObj.SetActive(false);
        timeTrialTextObj.SetActive(true);
    }

    public void UpdateMissionText()
    {
        // A night of 0 means a normal mission, showing the main and first secondary objectives.
        // Any other value shows only the trial text and leaves missionText2 as it was.
        if(missionsManager.night == 0)
        {
            missionText.text = missionsManager.GetMainMissionText();
            missionText2.text = missionsManager.GetSecondary1MissionText();
        }
        else
        {
            missionText.text = missionsManager.GetTrialMissionText();
        }
    }

    public void UpdateEndMission()
    {

        mission1Text.text = missionsManager.GetMainMissionText();
        mission2Text.text = missionsManager.GetSecondary1MissionText();
        mission3Text.text = missionsManager.GetSecondary2MissionText();

        Debug.Log("Qual Estrelas Completas" + missionsManager.star1Complete + missionsManager.star2Complete + missionsManager.star3Complete);

        // Subscribed before BeatLevel, so a save reported during that call still closes the
        // loading modal.
        Singleton<PlayerData>.Instance.onLevelProgressSaved += ProgressSaved;
        // Always reports difficulty 1, along with the three star flags.
        Singleton<PlayerData>.Instance.BeatLevel(Singleton<PlayerData>.Instance.levelToStart.campaignID, Singleton<PlayerData>.Instance.levelToStart.id, 1, missionsManager.star1Complete, missionsManager.star2Complete, missionsManager.star3Complete);
    }
    private void ProgressSaved()
    {
        Singleton<Modals>.Instance.onLoadEnded();
    }

    public void UpdateTimeText()
    {

        // Only time- and distance-based objectives change between ticks, so only those labels are
        // refreshed here.
        if (missionsManager.mainMissionType == ObjectiveType.FINISH_TIME || missionsManager.mainMissionType == ObjectiveType.SURVIVE_TIME || missionsManager.mainMissionType == ObjectiveType.WALK_METERS)
        {
            missionText.text = missionsManager.GetMainMissionText();
        }

        if (missionsManager.secondaryMission1 == ObjectiveType.FINISH_TIME || missionsManager.secondaryMission1 == ObjectiveType.SURVIVE_TIME || missionsManager.secondaryMission1 == ObjectiveType.WALK_METERS)
        {
            missionText2.text = missionsManager.GetSecondary1MissionText();
        }
    }

    public void ActiveButtons()
    {
        buttonMenu.SetActive(true);
        buttonRestart.SetActive(true);
    }

    private void FinishMap()
    {
        AudioManager.PlaySFX(hudManager.soundScene.victorySound);
    }

    public void MissionFalied()
    {
        StartCoroutine(FailedMission());
        missionCompleteText2.text = "Falhou";
        hudManager.pause = false;
        AudioManager.PlaySFX(hudManager.soundScene.defeatSound);
    }

    public void CompleteMission()
    {
        // gameOverUI is assigned in Start.
        gameOverUI.textEndGold.text = hudManager.coinManager.currentCoin.ToString();
        // The first star is set without a check, because this runs only when the character is
        // still alive at the end; stars needs at least three entries.
        stars[0].sprite = starComplete;

        Debug.Log("Stars");

        if (missionsManager.star2Complete)
        {
            stars[1].sprite = starComplete;
        }

        if (missionsManager.star3Complete)
        {
            stars[2].sprite = starComplete;
        }

        UpdateEndMission();
    }

    IEnumerator FailedMission()
    {
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(2f);

        // Reads the game-over screen's gold total; for example, 80 gold leaves the money revive
        // button non-interactable.
        if(hudManager.gameOverUI.totalGold < 100)
        {
            hudManager.videoTimeUI.moneyReviveButton.interactable = false;
        }

        // Restarts the death countdown at its full delay before the death screen appears.
        hudManager.videoTimeUI.timeDeathHud = hudManager.videoTimeUI.delayDeathHud;
        hudManager.videoTimeUI.deathHud = true;
        hudManager.deathTimeScreen.SetActive(true);
    }

    void EndMission()
    {
        StartCoroutine(IEEndMission());
    }

    IEnumerator IEEndMission()
    {
        hudManager.gameHud.SetActive(false);
        // Returns every pooled object before the end screens appear.
        Ez.Pooly.Pooly.DespawnAllClones();

        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(5f);

        // An hp above 0 after the 5.5 s wait counts as success; otherwise the failure path runs.
        if (hudManager.charModel.health.hp > 0)
        {
            CompleteMission();
            GetComponent<DailyMissionManager>().SaveFinishLevel();
            if (hudManager.tutorial) Singleton<AccountData>.Instance.SaveData("tutorialCompleted", "true");

            if(hudManager.missionManager.night == 0)
            {
                hudManager.endingScreen.SetActive(true);
                // The chest shows the coins collected this run and zero cartridges.
                hudManager.endingScreen.GetComponentInChildren<GameChest>().SetupVisuals(hudManager.coinManager.currentCoin, 0);
            }
            else
            {
                hudManager.trialUI.CompleteTrial();
            }

            Modals.ShowLoading("Carregando");
            // Grants the run's coins; CoinDelivery is then hooked to the following currency
            // updates.
            Singleton<CurrencyManager>.Instance.GrantCurrency(hudManager.coinManager.currentCoin, CurrencyType.COIN);
            Singleton<CurrencyManager>.Instance.onCurrencyUpdated += hudManager.coinManager.CoinDelivery;
        }
        else
        {
            MissionFalied();
        }

    }

}
