/*
 * Drives start-up as a chain of asynchronous steps counted by _step: GameSparks device
 * authentication, then player, properties, currency, metadata, account, general and fame data,
 * then the Photon connection and finally the next scene. Each completion calls CountStep, which
 * advances the step, shows a percentage and runs LoadByStep; that unsubscribes from the previous
 * singleton event and subscribes to the next before starting its load. A countdown in Update
 * reloads the scene if no step arrives in time, and OnDestroy detaches the old screen's handlers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using static DataModels;
using I2.Loc;

public class LoadingScreen : MonoBehaviour
{
    public MultiLanguage multiLanguage;
    public StartGoogleServices startGoogle;
    public Text text;
    public Text feedbackText;
    public InputField inputField, inputField2;
    bool isLogging = false;
    const string nextScreenName = "MainMenu";
    /// <summary>
    /// Step 10 is both the last step and 100%.
    /// </summary>
    const int loadingSteps = 10;
    int _step = 0;
    public int photonVersion;
    /// <summary>
    /// Starts at 15 seconds for authentication and is reset to 10 after every step; Update reloads
    /// the scene when it reaches zero.
    /// </summary>
    float refreshCooldown = 15;

    void Awake()
    {
        PhotonNetwork.offlineMode = false;
        PhotonNetwork.autoJoinLobby = false;
        // Leaves any room and lobby still held before authenticating again.
        PhotonNetwork.LeaveRoom(true);
        PhotonNetwork.LeaveLobby();

        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        text.text = string.Empty;
        // Authentication starts half a second later; its success is step 1.
        Invoke("DeviceAuthentication", .5f);
        feedbackText.text = ScriptLocalization.Get("Loading");
    }

    public void Connect()
    {
        if (!(PhotonNetwork.connected))
        {
            Debug.Log("Update() was called by Unity. Scene is loaded. Let's connect to the Photon Master Server. Calling: PhotonNetwork.ConnectUsingSettings();");

            PhotonNetwork.AuthValues = new AuthenticationValues();
            PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;

            // Nickname and initial properties are set before connecting; "Kills" starting at 0 is
            // what BattleRoyale's casts read.
            PhotonNetwork.player.NickName = Singleton<AccountData>.Instance.displayName;

            ExitGames.Client.Photon.Hashtable setdata = new ExitGames.Client.Photon.Hashtable();
            setdata.Add("heroID", Singleton<PlayerData>.Instance.equippedHeroSkin);
            setdata.Add("Kills", 0);
            setdata.Add("Team", 0);
            PhotonNetwork.player.SetCustomProperties(setdata);

            // PUN keeps clients whose version strings differ apart from each other.
            PhotonNetwork.ConnectUsingSettings(photonVersion.ToString());
        }
        else
        {
            // Already connected: step 9 goes straight on to step 10.
            CountStep();
        }
    }

    public virtual void OnConnectedToMaster()
    {
        Debug.Log("MULTIPLAYER CONNECTED");
        // Reaching the master server completes step 9.
        CountStep();
    }

    void Update()
    {
        refreshCooldown -= Time.deltaTime;
        if (refreshCooldown <= 0)
        {
            // Example: if metadata in step 4 never loads, the scene reloads 10 seconds later and
            // the chain restarts from step 0 on a new screen.
            ResetLoading();
        }
    }

    void ResetLoading()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// A reload destroys this screen while a step may still wait on a persistent singleton, so its
    /// CountStep leaves them all and only the new screen's chain advances.
    /// </summary>
    void OnDestroy()
    {
        Singleton<PlayerData>.Instance.OnDataLoaded -= CountStep;
        Singleton<PropertiesData>.Instance.onDataLoaded -= CountStep;
        Singleton<CurrencyManager>.Instance.onCurrencyUpdated -= CountStep;
        Singleton<MetaData>.Instance.onDataLoaded -= CountStep;
        Singleton<AccountData>.Instance.onDataLoaded -= CountStep;
        Singleton<MetaData>.Instance.onFameDataLoaded -= CountStep;
    }

    public void DeviceAuthentication()
    {
        new DeviceAuthenticationRequest().Send((response) =>
            {
                if (!response.HasErrors)
                {
                    isLogging = false;
                    CountStep();
                }
                else
                {
                    isLogging = false;
                    Modals.ShowWarningPopup("errorAuthenticating", ReloadScene);
                    text.text = ScriptLocalization.Get("errorAuthenticating");
                }
            });
    }
    void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    void LoadByStep()
    {
        switch (_step)
        {
            case 1:
                IAPManager.Init();
                AdsManager.Init();
                Singleton<PlayerData>.Instance.OnDataLoaded += CountStep;
                Singleton<PlayerData>.Instance.UpdateData();
                break;
            case 2:
                Singleton<PlayerData>.Instance.OnDataLoaded -= CountStep;
                Singleton<PropertiesData>.Instance.onDataLoaded += CountStep;
                Singleton<PropertiesData>.Instance.LoadData();
                break;
            case 3:
                Singleton<PropertiesData>.Instance.onDataLoaded -= CountStep;
                Singleton<CurrencyManager>.Instance.onCurrencyUpdated += CountStep;
                Singleton<CurrencyManager>.Instance.UpdateCurrency();
                break;
            case 4:
                Singleton<CurrencyManager>.Instance.onCurrencyUpdated -= CountStep;
                Singleton<MetaData>.Instance.onDataLoaded += CountStep;
                Singleton<MetaData>.Instance.UpdateAllMetadata();
                break;
            case 5:
                Singleton<MetaData>.Instance.onDataLoaded -= CountStep;
                Singleton<AccountData>.Instance.onDataLoaded += CountStep;
                Singleton<AccountData>.Instance.LoadData();
                break;
            case 6:
                Singleton<AccountData>.Instance.onDataLoaded -= CountStep;

                Singleton<MessagesHandler>.Instance.SetupEvent();

                // Step 6 waits on nothing, so this call runs step 7 before the Google
                // authentication check below executes.
                CountStep();
                if (Singleton<AccountData>.Instance.tutorialCompleted && !Singleton<AlertHandler>.Instance.firtTimeLog)
                {
                    startGoogle.Autenticate();
                    Singleton<AlertHandler>.Instance.firtTimeLog = true;
                }
                break;
            case 7:
                Singleton<AccountData>.Instance.onDataLoaded += CountStep;
                // The account event's current delegate, which now includes CountStep, is passed to
                // Refresh; step 8 detaches it again.
                DataModels.GeneralData.Refresh(Singleton<AccountData>.Instance.onDataLoaded);
                break;
            case 8:
                Singleton<AccountData>.Instance.onDataLoaded -= CountStep;
                Singleton<MetaData>.Instance.onFameDataLoaded += CountStep;
                Singleton<MetaData>.Instance.UpdateFameLevelMetadata();
                break;
            case 9:
                Singleton<MetaData>.Instance.onFameDataLoaded -= CountStep;
                Connect();
                break;
            case 10:
                if (Singleton<AccountData>.Instance.tutorialCompleted)
                {
                    SceneManager.LoadScene(nextScreenName);
                }
                else
                {
                    SceneManager.LoadScene("cid_mald_0");
                }
                break;
        }

        // Runs after every step, giving the next one 10 seconds before Update reloads.
        refreshCooldown = 10;
    }

    void CountStep()
    {
        _step++;

        // Example: _step 3 gives 3/10 × 100 = 30%; the clamp caps any count past 10 at 100%.
        int percentage = Mathf.CeilToInt((_step / (float)loadingSteps) * 100);
        if (percentage > 100)
        {
            percentage = 100;
        }

        feedbackText.text = percentage.ToString() + "%";

        LoadByStep();
    }
}
