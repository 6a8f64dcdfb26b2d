/*
 * Drives the main menu panels. Awake reads the soda balance and builds a name-keyed table of the
 * HUD panels, with only historyHud left shown. Start loads an additive effects scene, sets the
 * alert icons and matches the sign-in, ranking and achievement buttons to the Google Play Games
 * login state. OpenMenu switches panels by name behind a click cooldown, the city buttons step
 * between panels while updating PhoneBackButton.wichScreen, and BtnEnterLvl loads the chosen level
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Ez.Pooly;
using UnityEngine.SceneManagement;
using static DataModels;
using System.Linq;

public class MainMenuControl : MonoBehaviour
{
    AsyncOperation async;

    [HideInInspector] public int totalStarts;
    [HideInInspector] public int soda;
    [HideInInspector] public int qualMenu;

    public GameObject buttonSinIn;
    public GameObject buttonRanking;
    public GameObject buttonAchievements;

    [SerializeField] GameObject questAlertIcon;
    [SerializeField] GameObject heroAlertIcon;
    [SerializeField] GameObject weaponAlertIcon;

    [Header("Scripts")]
    public PhoneBackButton phoneBackButton;
    public CampaignData campaignData;
    public ConfigUI configUI;

    [Header("HUDS PRINCIPAIS")]
    public float delayButtom; // Tempo de Delay p/ nao bugar a animação com mais de 1 click
    public GameObject historyHud;
    public GameObject missionHud;
    public GameObject charSelectHud;
    public GameObject armaSelectHud;
    public GameObject lojaSelectHud;
    public GameObject optionsHud;
    public GameObject mapaCityHud;
    public GameObject preLvlMenu;
    public GameObject onlineModeSelection;
    public GameObject[] hudDisableLoading;
    public List<GameObject> huds;
    /// <summary>
    /// Keys are panel GameObject names, so every hudName passed to OpenMenu must equal one of them.
    /// </summary>
    public Dictionary<string, GameObject> hudsDictionary;
    string lastHud;
    bool onDelay;
    public Animator lastAnimaButtom;

    void SetupHuds()
    {
        hudsDictionary = new Dictionary<string, GameObject>();

        huds.Add(historyHud);
        huds.Add(missionHud);
        huds.Add(charSelectHud);
        huds.Add(armaSelectHud);
        huds.Add(lojaSelectHud);
        huds.Add(optionsHud);
        huds.Add(mapaCityHud);
        huds.Add(preLvlMenu);
        huds.Add(onlineModeSelection);

        for (int i = 0; i < huds.Count; i++)
        {
            huds[i].SetActive(false);
        }

        foreach (var item in huds)
        {
            // Dictionary.Add throws on a repeated key, so setup stops here if two huds entries
            // share a name, including a panel listed in the inspector and also added above.
            hudsDictionary.Add(item.name, item);
        }

        // Convert to new save then load
        GameServicesCheck.LoadSave();

        historyHud.SetActive(true);
    }

    void Awake()
    {
        soda = CurrencyManager.Instance.Soda;
        SetupHuds();
    }

    // Use this for initialization
    void Start()
    {
        SceneManager.LoadScene("PoolyExtesionFX", LoadSceneMode.Additive);
        AlertHandler.Instance.LoadAlertCheck();
        configUI.mainMenuControl = this;

        if (lastAnimaButtom != null)
        {
            lastAnimaButtom.Play("Button01_GameMode");
        }

        CheckAlert();
        CheckSingIn();
        // Both sign-in and sign-out rerun CheckSingIn; OnDisable removes these handlers so a
        // disabled menu is no longer called.
        GameServices.OnSingIn += CheckSingIn;
        GameServices.OnSingOut += CheckSingIn;
        GameServicesCheck.SendAllScores();
    }

    public void CheckAlert()
    {
        if(AlertHandler.Instance.heroAlert > 0)
        {
            heroAlertIcon.SetActive(true);
        }
        if (AlertHandler.Instance.weaponAlert > 0)
        {
            weaponAlertIcon.SetActive(true);
        }
        // A quest counts as claimable when it is not yet earned and its Progress has reached
        // MaxProgress, for example 5 of 5 but not 4 of 5.
        if (DailyQuests.Quests.Any(x => !x.HasEarned && !(x.Progress < x.MaxProgress)))
        {
            questAlertIcon.SetActive(true);
        }
    }

    private void OnDisable()
    {
        GameServices.OnSingIn -= CheckSingIn;
        GameServices.OnSingOut -= CheckSingIn;
    }

    public void CheckSingIn()
    {
        if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            buttonSinIn.SetActive(false);
            buttonAchievements.SetActive(true);
            buttonRanking.SetActive(true);
            configUI.press = true;
            configUI.text.text = I2.Loc.ScriptLocalization.Get("Logged");
            GameServicesCheck.SendAllScores();
        }
        else
        {
            buttonSinIn.SetActive(true);
            buttonAchievements.SetActive(false);
            buttonRanking.SetActive(false);
            configUI.press = false;
            configUI.text.text = I2.Loc.ScriptLocalization.Get("Offline");
        }
    }

    public void SingInGameServices()
    {
        GameServices.SingIn();
        // CheckSingIn reruns three seconds later whatever the sign-in outcome, in addition to the
        // OnSingIn event.
        StartCoroutine(IeDelayCheck());
    }

    IEnumerator IeDelayCheck()
    {
        yield return new WaitForSeconds(3);
        CheckSingIn();
    }

    public void Ranking()
    {
        GameServices.ShowLeaderboardsUI();
    }

    public void Achievements()
    {
        GameServices.ShowAchievementsUI();
    }

    public void OpenOnlineModeSelection()
    {
        historyHud.SetActive(false);
        mapaCityHud.SetActive(false);
        onlineModeSelection.SetActive(true);
    }

    public void OpenMenu(string hudName)
    {
        // Clicks during the delayButtom cooldown, or for the panel already open, are dropped; the
        // cooldown starts before the panel switches.
        if (onDelay) return;
        if (lastHud == hudName) return;
        StartCoroutine(IEDelayButtons());
        lastHud = hudName;

        if (hudName == "MainMenu")
        {
            // Returning to MainMenu restores the sign-in buttons from the login state; any other
            // panel hides all three.
            CheckSingIn();
        }
        else
        {
            buttonSinIn.SetActive(false);
            buttonAchievements.SetActive(false);
            buttonRanking.SetActive(false);
            if(questAlertIcon.activeSelf && hudName == "MissoesMenu")
            {
                questAlertIcon.SetActive(false);
            }
            if (heroAlertIcon.activeSelf && hudName == "CharsMenu")
            {
                // Opening the character or weapon panel sets that alert count in AlertHandler to
                // zero; the quest icon is only hidden.
                AlertHandler.Instance.HeroAlert(0);
                heroAlertIcon.SetActive(false);
            }
            if (weaponAlertIcon.activeSelf && hudName == "ArmasMenu")
            {
                AlertHandler.Instance.WeaponAlert(0);
                weaponAlertIcon.SetActive(false);
            }
        }
        // An unknown hudName throws from the dictionary lookup before DisableAllMenus runs.
        DisableAllMenus(hudsDictionary[hudName]);
    }

    IEnumerator IEDelayButtons()
    {
        onDelay = true;
        yield return new WaitForSeconds(delayButtom);
        onDelay = false;
    }

    public void CloseMenu(GameObject _hud)
    {
        if(_hud.name == "OnlineModeSelect")
        {
            // Clearing lastHud lets OpenMenu reopen the same name after the online mode panel
            // closes; any other panel closed here keeps lastHud, so opening it again by that name
            // is ignored.
            lastHud = null;
        }
        _hud.SetActive(false);
    }

    public void OpenHud(GameObject _hud)
    {
        _hud.SetActive(true);
    }

    void DisableAllMenus(GameObject openHud)
    {
        for (int i = 0; i < huds.Count; i++)
        {
            huds[i].SetActive(false);
        }
        openHud.SetActive(true);
    }

    public void BtnEnterCity(int qualFase)
    {
        historyHud.SetActive(false);
        mapaCityHud.SetActive(true);
        onlineModeSelection.SetActive(false);
        qualMenu = 1;
        phoneBackButton.wichScreen = 1;
    }

    public void BtnBackCity()
    {
        historyHud.SetActive(true);
        mapaCityHud.SetActive(false);
        onlineModeSelection.SetActive(false);
        qualMenu = 0;
        phoneBackButton.wichScreen = 0;
    }

    public void BtnLvlSelectCity(int qualLvl)
    {
        mapaCityHud.SetActive(false);
        preLvlMenu.SetActive(true);
        UpdateStarsLevel(qualLvl);
        phoneBackButton.wichScreen = 2;
    }

    void UpdateStarsLevel(int wichLvl)
    {

    }

    public void BtnEnterLvl(bool Night)
    {
        preLvlMenu.SetActive(false);
        hudDisableLoading[0].SetActive(false);
        hudDisableLoading[1].SetActive(false);
        hudDisableLoading[2].SetActive(false);
        // StartCoroutine runs LoadSceneAsync at once, before Night is saved; the new scene
        // activates on a later frame, after the value below is set.
        StartCoroutine(LoadSelectedLevel());
        if (Night)
        {
            PlayerPrefs.SetInt("Night", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Night", 0);
        }
    }

    IEnumerator LoadSelectedLevel()
    {
        // The scene name is the level's campaignPrefix, an underscore and its id, so prefix "A"
        // with id 3 gives "A_3".
        async = SceneManager.LoadSceneAsync(PlayerData.Instance.levelToStart.campaignPrefix + "_" + PlayerData.Instance.levelToStart.id);
        // allowSceneActivation stays at its default, so the scene switches on its own once loaded;
        // this loop only waits.
        while (async.progress <= .9f)
        {
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void ButtomAnimation(Animator _animator)
    {
        if (lastAnimaButtom != null)
        {
            // The previous button goes back to the UI_MenuButtons state, and the new one plays the
            // state named after its own GameObject.
            lastAnimaButtom.Play("UI_MenuButtons");
        }
        _animator.Play(_animator.gameObject.name);
        lastAnimaButtom = _animator;
    }
}
