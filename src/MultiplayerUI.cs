/*
 * Drives the in-match HUD for an online match: the timer, gold, waiting text, kill feed,
 * kill-combo banners, death and respawn countdown, and the victory or defeat panels. When not
 * offline, Start finds the MultiplayerMatch and SoundScene and shows the HUD once loading starts.
 * SetupEvents must then receive the local character model so that its death and coin events reach
 * this component. A death ends in RespawnPlayer on the match. Victory or defeat shows the rewards,
 * asks the match for the results screen after a delay, and grants fame and coins through
 * CurrencyManager. The timer is fed by a static MatchFSM event that is subscribed in Start and
 * removed in OnDestroy.
 */
using System.Collections;
using UnityEngine.UI;
using Ez.Pooly;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class MultiplayerUI : MonoBehaviour
{
    /// <summary>
    /// When false, a death skips the countdown coroutine and respawns the player at once.
    /// </summary>
    public bool isDeathcountdown = true;
    public Text waitingText;
    public Text timeCounter;

    public Text cornerText;
    public GameObject deathScreen;
    public Text deathCountdownLabel;

    MultiplayerMatch multiplayerMatch;

    CharModel charModel;

    public GameObject gamePanel;
    public GameObject smilePanel;
    public GameObject victoryPanel;
    public GameObject defeatPanel;
    public GameObject searchingPanel;

    public GameObject multiplayerUI;
    public GameObject gameUI;
    public Text goldLabel, timerLabel;

    PhotonView photonView;

    public GridLayoutGroup killGrid;

    public AudioClip doubleKillSound;
    public AudioClip tripleKillSound;
    public AudioClip ultraKillSound;

    public GameObject doubleKillGO;
    public GameObject tripleKillGO;
    public GameObject ultraKillGO;

    /// <summary>
    /// Number of kills the local player has made inside the current combo window; KillComboTimer
    /// reads it to pick a banner and resets it to zero when the window runs out.
    /// </summary>
    int killComboCount;
    const float comboCooldown = 15.0f;
    /// <summary>
    /// Seconds left in the combo window, counted down in half-second steps by KillComboTimer.
    /// </summary>
    float comboCooldownTime = 0.0f;
    /// <summary>
    /// Handle of the running combo timer, kept so that a new kill can stop it and restart the
    /// window.
    /// </summary>
    Coroutine comboTimerRoutine;

    public Image[] t1KillFeedbacks;
    public Image[] t2KillFeedbacks;
    public Sprite killFeedbackMarked;
    public Sprite killFeedbackUnmarked;

    public GridLayoutGroup killFeedbackT1Grid;

    public GridLayoutGroup killFeedbackT2Grid;

    public GameObject killFeedbackPrefab;

    void Start()
    {
        if (!PhotonNetwork.offlineMode)
        {
            multiplayerMatch = FindObjectOfType<MultiplayerMatch>();
            photonView = multiplayerMatch.photonView;
            soundScene = FindObjectOfType<SoundScene>();

            // ShowHUD activates both UI roots when the HudManager raises loadStart.
            FindObjectOfType<HudManager>().loadStart += ShowHUD;
        }

        // multiplayerMatch is only looked up when not in offline mode, so offline the timer keeps
        // its label until the match state machine sets it.
        if (multiplayerMatch != null && multiplayerMatch.isTimed)
            SetTimer(multiplayerMatch.matchDuration);

        // Subscribed in both modes, so each tick from the match state machine rewrites the
        // counter; OnDestroy removes the handler so the static event stops calling into a
        // destroyed component.
        MatchFSM.onGameTimeCount += SetTimer;
    }

    void OnDestroy()
    {
        MatchFSM.onGameTimeCount -= SetTimer;
    }

    void ShowHUD()
    {
        multiplayerUI.SetActive(true);
        gameUI.SetActive(true);
    }

    /// <summary>
    /// Must be called with the local character before deaths or coin changes can reach this HUD: a
    /// death starts the respawn flow and a coin change refreshes the gold label.
    /// </summary>
    public void SetupEvents(CharModel _charModel)
    {
        charModel = _charModel;
        charModel.health.onDeath += StartDeathCountdown;
        _charModel.onCoinChanged += SetGold;
    }

    /// <summary>
    /// Example: amount 3 with playersCountToFind 6 shows the "3 of 6 found" progress text, amount 1
    /// shows the single-player wording, and zero or less hides the label.
    /// </summary>
    public void SetWaitingText(int amount)
    {
        if (amount > 0)
        {
            waitingText.gameObject.SetActive(true);
            if (amount != 1)
                waitingText.text = amount.ToString() + " DE " + multiplayerMatch.playersCountToFind + " ENCONTRADOS...";
            else
                waitingText.text = amount.ToString() + " Jogador";
        }
        else
        {
            waitingText.gameObject.SetActive(false);
        }
    }

    public void StartDeathCountdown()
    {
        // The screen is shown first; in the no-countdown branch it is hidden again in the same
        // call, so the respawn happens with no visible delay.
        deathScreen.SetActive(true);
        if (isDeathcountdown)
            StartCoroutine(DeathCountdown());
        else
        {
            deathScreen.SetActive(false);
            multiplayerMatch.RespawnPlayer();
        }
    }

    /// <summary>
    /// Waits one real-time second before each label update, so time scale has no effect; the label
    /// reads 3, 2, 1, 0, and the respawn follows about four seconds after the death.
    /// </summary>
    IEnumerator DeathCountdown()
    {
        int timeToRespawn = 3;

        while (timeToRespawn >= 0)
        {
            yield return new WaitForSecondsRealtime(1f);
            deathCountdownLabel.text = I2.Loc.ScriptLocalization.Get("revivingIn") + ": " + timeToRespawn;
            timeToRespawn--;
        }

        deathScreen.SetActive(false);
        multiplayerMatch.RespawnPlayer();
    }


    /// <summary>
    /// Writes the reward amounts, plays the defeat sound, swaps the game panels for the defeat
    /// panel and passes the amounts to EndCountdown, which grants them later.
    /// </summary>
    public void StartDefeat(int _gold, int _exp)
    {
        rewardGold.text = _gold.ToString();
        rewardEXP.text = _exp.ToString();
        AudioManager.PlaySFX(soundScene.defeatSound, 1f);

        gamePanel.SetActive(false);
        smilePanel.SetActive(false);
        defeatPanel.SetActive(true);

        StartCoroutine(EndCountdown(_gold, _exp));
    }



    /// <summary>
    /// Follows the same flow as StartDefeat, with the victory sound and panel instead.
    /// </summary>
    public void StartVictory(int _gold, int _exp)
    {
        rewardGold.text = _gold.ToString();
        rewardEXP.text = _exp.ToString();
        AudioManager.PlaySFX(soundScene.victorySound, 1f);

        gamePanel.SetActive(false);
        smilePanel.SetActive(false);
        victoryPanel.SetActive(true);
        StartCoroutine(EndCountdown(_gold, _exp));
    }



    /// <summary>
    /// Adds the seconds to a zero DateTime and prints only minutes and seconds: 125 gives 02:05.
    /// Hours are not printed, so 3725 also shows 02:05.
    /// </summary>
    void SetTimer(int value)
    {
        DateTime t = new DateTime();
        t = t.AddSeconds(value);
        timeCounter.text = t.ToString("mm:ss");
    }

    public void SetGold()
    {
        // The gold label is optional; while it is unassigned, coin changes are ignored.
        if (goldLabel != null)
            goldLabel.text = charModel.Coins.ToString();
    }

    /// <summary>
    /// Marks the first N pips of each team and clears the rest: killCountT1 = 2 with five images
    /// marks pips 0 and 1. A count above the array length marks every pip.
    /// </summary>
    public void SetKillText(int killCountT1, int killCountT2)
    {
        for (int i = 0; i < t1KillFeedbacks.Length; i++)
        {
            if (i < killCountT1)
                t1KillFeedbacks[i].sprite = killFeedbackMarked;
            else
                t1KillFeedbacks[i].sprite = killFeedbackUnmarked;
        }
        for (int i = 0; i < t2KillFeedbacks.Length; i++)
        {
            if (i < killCountT2)
                t2KillFeedbacks[i].sprite = killFeedbackMarked;
            else
                t2KillFeedbacks[i].sprite = killFeedbackUnmarked;
        }


    }

    public void SetCornerText(string text)
    {
        cornerText.text = text;
    }

    public void SetBottomText(string text)
    {
        if (waitingText != null)
            waitingText.text = text;
    }

    public void DisableSearchPanel()
    {
        searchingPanel.SetActive(false);
    }

    /// <summary>
    /// Runs on scaled time, unlike the death countdown: after 3 s the match shows its results, and
    /// 1 s later the exp amount is granted as fame and the gold amount as coins.
    /// </summary>
    IEnumerator EndCountdown(int _gold, int _exp)
    {
        yield return new WaitForSeconds(3f);
        multiplayerMatch.ShowResultsScreen();
        yield return new WaitForSeconds(1f);

        Singleton<CurrencyManager>.Instance.GrantCurrency(_exp, CurrencyType.FAME);
        Singleton<CurrencyManager>.Instance.GrantCurrency(_gold, CurrencyType.COIN);
    }

    public AudioClip killSfx;
    [HideInInspector]
    public SoundScene soundScene;
    public Text rewardGold;
    public Text rewardEXP;

    public void AddKill(string killer, string killed, bool isMine)
    {
        // Each entry is spawned from the Pooly pool named KillFeedback and parented to the grid.
        // Scale and rotation are reset after parenting so the layout group places an unscaled,
        // upright row.
        Transform killFeedback = Pooly.Spawn("KillFeedback", killGrid.transform.position, Quaternion.identity);
        killFeedback.transform.parent = killGrid.transform;
        killFeedback.localScale = Vector3.one;
        killFeedback.localRotation = Quaternion.Euler(0f, 0f, 0f);
        killFeedback.GetComponent<KillFeedback>().Setup(killer, killed);

        // Only the local player's kills count toward combos, the kill sound and the kill
        // achievement.
        if (isMine)
        {
            killComboCount++;
            AudioManager.PlaySFX(killSfx, 1f);
            GameServicesCheck.CheckKillPlayerAchievement();

            if (comboCooldownTime >= 0)
            {
                // Each own kill stops the running timer and starts a new one, which extends the
                // window rather than running two timers at once; stopping the timer does not reset
                // the combo count.
                if (comboTimerRoutine != null)
                    StopCoroutine(comboTimerRoutine);
                comboTimerRoutine = StartCoroutine(KillComboTimer());
            }
        }
    }

    /// <summary>
    /// Picks the banner from the count at the time of the kill: 2 shows double, 3 shows triple, 4
    /// or more shows ultra, and a first kill shows none.
    /// </summary>
    IEnumerator KillComboTimer()
    {
        if (killComboCount == 2)
        {
            doubleKillGO.SetActive(true);
            AudioManager.PlaySFX(doubleKillSound, 1f);
        }
        if (killComboCount == 3)
        {
            tripleKillGO.SetActive(true);
            AudioManager.PlaySFX(tripleKillSound, 1f);
        }
        if (killComboCount >= 4)
        {
            ultraKillGO.SetActive(true);
            AudioManager.PlaySFX(ultraKillSound, 1f);
        }

        comboCooldownTime = comboCooldown;

        // Starting from 15, the loop takes 31 real-time half-second steps until the value drops to
        // -0.5, so a combo ends about 15.5 s after the last own kill. The count is then reset and
        // the next kill starts over at one.
        while (comboCooldownTime >= 0)
        {
            yield return new WaitForSecondsRealtime(0.5f);
            comboCooldownTime -= 0.5f;
        }

        comboCooldownTime = 0f;
        killComboCount = 0;


    }

    /// <summary>
    /// Collapses each combo banner to zero scale and hides it, leaving all three invisible and at
    /// zero scale.
    /// </summary>
    void DisableComboGO()
    {
        doubleKillGO.transform.localScale = Vector3.zero;
        doubleKillGO.SetActive(false);
        tripleKillGO.transform.localScale = Vector3.zero;
        tripleKillGO.SetActive(false);
        ultraKillGO.transform.localScale = Vector3.zero;
        ultraKillGO.SetActive(false);
    }
}
