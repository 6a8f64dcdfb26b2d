/*
 * Runs the level's HUD. SetupHud starts a coroutine that, after a short wait, collects the
 * character's controller and view and the UI components on this GameObject, binds events, loads
 * the pooling scenes additively and raises onLoadHud. Update passes keyboard input on only once
 * charModel is set. Aim presses and releases go through short delayed coroutines that start or
 * stop firing, and the restart methods reload the active scene, showing an ad first after a win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Ez.Pooly;
using UnityEngine.SceneManagement;
using System;

public class HudManager : MonoBehaviour
{

    [HideInInspector]
    public CharModel charModel;
    [HideInInspector]
    public CharView charView;
    [HideInInspector]
    public WeaponUI weaponUI;
    [HideInInspector]
    public SpecialUI specialUI;
    [HideInInspector]
    public MissionUI missionUI;
    [HideInInspector]
    public GameOverUI gameOverUI;
    [HideInInspector]
    public TrialUI trialUI;
    [HideInInspector]
    public VideoTimeUI videoTimeUI;
    [HideInInspector]
    public CoinManager coinManager;
    [HideInInspector]
    public PlayerRewards playerAward;
    [HideInInspector]
    public BloodFadeUI bloodFadeUI;
    [HideInInspector]
    public SmoothFollow smoothFollow;
    [HideInInspector]
    public MissionsManager missionManager;
    [HideInInspector]
    public OptionsUI optionsUI;
    [HideInInspector]
    public SoundScene soundScene;


    public bool tutorial;
    public bool pause;

    public CharControler charControler;

    [Header("Telas")]
    public GameObject hudOptions;
    public GameObject timeScreen;
    public GameObject deathTimeScreen;
    public GameObject faliedScreen;
    public GameObject endingScreen;
    public GameObject trialScreen;
    public GameObject gameHud;
    [HideInInspector]
    public Transform playerTarget;
    [HideInInspector]
    public bool buttomFireChar;
    [HideInInspector]
    public int coinValor;
    [HideInInspector]
    public int whichSpecial;

    private CurrencyType currencyGold;

    #region Events
    public System.Action onLoadHud;
    public Action loadStart;
    public Action countStart;
    public Action gameStart;
    public Action gameFalied;
    public Action gameVictory;
    public Action onKillZombies;
    public Action OnRifle;
    public Action EndRifle;
    private bool hasWon;

    #endregion
    private bool isSpecialSetup;
    public IconChanger iconSpecial;
    public IconChanger iconTurret;

    public void SetupHud(CharModel _model)
    {
        StartCoroutine(SetupHudManager(_model));
    }

    IEnumerator SetupHudManager(CharModel _charModel)
    {

        // Every field below stays null until this delay has passed, which is why Update checks
        // charModel first.
        yield return new WaitForSeconds(0.01f);
        charModel = _charModel;
        charControler = charModel.CharControler;
        charView = charModel.CharView;
        coinManager = GetComponent<CoinManager>();
        weaponUI = GetComponent<WeaponUI>();
        specialUI = GetComponent<SpecialUI>();
        missionUI = GetComponent<MissionUI>();
        trialUI = GetComponent<TrialUI>();
        videoTimeUI = GetComponent<VideoTimeUI>();
        gameOverUI = GetComponent<GameOverUI>();
        playerAward = GetComponent<PlayerRewards>();
        bloodFadeUI = GetComponent<BloodFadeUI>();
        optionsUI = GetComponent<OptionsUI>();
        soundScene = GetComponent<SoundScene>();
        smoothFollow = FindObjectOfType<SmoothFollow>();
        missionManager = FindObjectOfType<MissionsManager>();
        playerTarget = charModel.transform;

        // These are added on every setup run, so running setup twice would call each handler
        // twice.
        loadStart += soundScene.StartSoundBG;
        gameFalied += GameFailed;
       
        coinManager.StartSetup(this);
        weaponUI.SetUp();
        gameOverUI.StartSetup(this);
        optionsUI.StartSetup(this);
        bloodFadeUI.StartSetup(this);
        
        gameStart += SetupGameStart;
        
        GameServicesCheck.LoadSave();
        // CoinManager's TakeCoin handler adds this value, so with _coinValor at its initial 1 each
        // coin adds 1; it is read after coinManager.StartSetup, which has already bound the
        // handler.
        coinValor = coinManager._coinValor;


        // The enemy pool scene loads only offline, and the FX pool scene always loads; additive
        // mode keeps the current level loaded.
        if (PhotonNetwork.offlineMode)
        {
            SceneManager.LoadScene("PoolyExtesionEnemys", LoadSceneMode.Additive);
        }
        SceneManager.LoadScene("PoolyExtesionFX", LoadSceneMode.Additive);
        smoothFollow.FindPlayer();

        if (onLoadHud != null)
        {
            onLoadHud();
        }
    }

    private void SetupGameStart()
    {
        // The flag makes specialUI.Setup run only once, even if gameStart is raised again.
        if (isSpecialSetup == false)
        {
            specialUI.Setup(this);
            isSpecialSetup = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The keys use what SetupHudManager assigns, so they wait for it.
        if (charModel != null)
            ControlKeyBoard();

    }

    void OnApplicationPause(bool paused)
    {
        // Only pausing calls OpenCloseOption; resuming only logs.
        if (paused)
        {
            optionsUI.OpenCloseOption();
            print("paused");
        }
        else
        {
            print("resumed");
        }
    }
    
    void ControlKeyBoard()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            optionsUI.OpenCloseOption();
        }
        if(Input.GetKeyDown(KeyCode.A))
        {
            OnAimStart();
        }

        if(Input.GetKeyUp(KeyCode.A))
        {
            OnAimStop();
        }

        // onDash is bound when the game starts (SpecialUI.Setup), not during the countdown.
        if(Input.GetKeyDown(KeyCode.F) && specialUI.onDash != null)
        {
            specialUI.onDash();
        }
    }


    public void MainMenuButton()
    {
        Pooly.DespawnAllClones();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
    }

    void RestarLevel()
    {
        // Unsubscribing first keeps later currency updates from restarting the level again.
        Singleton<CurrencyManager>.Instance.onCurrencyUpdated -= RestarLevel;
        Pooly.DespawnAllClones();
        if (hasWon)
        {
            // After a win on any platform except the Windows and macOS editors, the interstitial
            // runs with LoadScene as its callback; otherwise the reload is immediate.
            if(Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
            {
                AdsManager.ShowInterstitial(LoadScene);

            }else{
                LoadScene();
            }
        }
        else
        {
            LoadScene();
        }
    }

    void LoadScene()
    {
        // Reloads the active scene by its build index asynchronously.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    public void Restart()
    {
        RestarLevel();
    }

    public void MoneyRestart()
    {
        // The restart waits on CurrencyManager's onCurrencyUpdated, so the handler is bound before
        // the 100 coins are consumed.
        Singleton<CurrencyManager>.Instance.onCurrencyUpdated += RestarLevel;
        Singleton<CurrencyManager>.Instance.ConsumeCurrency(100, CurrencyType.COIN);
    }

    public void VideoRestart()
    {
        Pooly.DespawnAllClones();
        // Same reload as LoadScene, without the ad step.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    public void OnAimStart()
    {
        StartCoroutine(IEOnAimStart());
    }
    IEnumerator IEOnAimStart()
    {
        if (OnRifle != null)
        {
            OnRifle();
        }
        buttomFireChar = true;
        // The selection reset here runs only offline and for a non-bot character.
        if (PhotonNetwork.offlineMode && charControler.charModel.isBot == false)
        {
            charControler.charPhysics.ResetAllSelect();
        }
        yield return new WaitForSeconds(0.2f);
        // After 0.2 seconds, firing starts only if the weapon is not in rifle mode.
        if (charModel.weapon.onRifle == false)
        {
            charControler.FireChar(new InputActionEventData());
        }
    }

    public void OnAimStop()
    {
        if (EndRifle != null)
        {
            EndRifle();
        }
        StartCoroutine(IEOnAimStop());
    }
    IEnumerator IEOnAimStop()
    {
        // If aim is pressed again within the 0.25 seconds, IEOnAimStart sets the flag back to true
        // and the fire stop below is skipped: release then press 0.1 seconds later, and firing is
        // not stopped.
        buttomFireChar = false;
        yield return new WaitForSeconds(0.25f);
        charModel.running = true;

        charControler.analogShooting = false;
        if (buttomFireChar == false)
        {
            charControler.OnFireStopped(new InputActionEventData());
        }
        if (!charControler.charModel.isBot)
        {
            charControler.charPhysics.ResetAllSelect();
        }

    }

    void GameFailed()
    {
        faliedScreen.SetActive(true);
        AudioManager.PlaySFX(soundScene.defeatSound, 1);
    }

    public void GameVictory()
    {
        // hasWon makes a later restart show an ad.
        hasWon = true;
        endingScreen.SetActive(true);
        AudioManager.PlaySFX(soundScene.victorySound, 1);

        if (gameVictory != null)
        {
            gameVictory();
        }
    }
}
