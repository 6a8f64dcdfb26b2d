/*
 * Lays out scenes as plain object trees for the game's components to run in. Register hands Host
 * one builder per scene name and lets Level and Match add theirs. Each builder creates nested
 * panels and labels, then fills component fields, directly or by field name through Host.Set.
 * Loading builds the loading screen and a "GameSparks Manager" object kept across scene loads.
 * MainMenu builds the currency bar and nine HUD panels whose positions it relies on, then the menu
 * control, the popups, MenuScreens and Match's menu parts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the scenes the game starts through: each builder lays out the objects
/// and inspector references of one scene. Only layout; the game's classes do the work.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.RegisterScene("Loading", Loading);
        Host.RegisterScene("MainMenu", MainMenu);
        Level.Register();
        Match.Register();
    }

    /// <summary>
    /// Parents with worldPositionStays false, so the new object keeps its default local placement;
    /// a null parent leaves it at the scene root. Objects created inactive cannot be found with
    /// GameObject.Find until something activates them.
    /// </summary>
    public static GameObject Panel(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static Text Label(string name, Transform parent)
    {
        return Panel(name, parent).AddComponent<Text>();
    }

    public static void Loading()
    {
        // Looked up by name first, so loading "Loading" again does not create a second copy of the
        // object kept across scene loads.
        if (GameObject.Find("GameSparks Manager") == null)
            Object.DontDestroyOnLoad(new GameObject("GameSparks Manager"));

        var canvas = Panel("Canvas", null).transform;
        var screen = Panel("LoadingScreen", canvas).AddComponent<LoadingScreen>();
        screen.text = Label("Text", screen.transform);
        screen.feedbackText = Label("FeedbackText", screen.transform);
        screen.inputField = Panel("InputField", screen.transform).AddComponent<InputField>();
        screen.inputField2 = Panel("InputField2", screen.transform).AddComponent<InputField>();
        screen.multiLanguage = screen.gameObject.AddComponent<MultiLanguage>();
        screen.startGoogle = screen.gameObject.AddComponent<StartGoogleServices>();
        screen.photonVersion = 1;
        // The returned Modals is not needed here; building it puts the popups into this scene.
        Popups(canvas);
    }

    /// <summary>The popups canvas each scene carries: loading, warning, question, level-up, feedback.</summary>
    public static Modals Popups(Transform canvas)
    {
        var modals = Panel("Modals", canvas).AddComponent<Modals>();
        var root = modals.transform;

        // Every popup except ResourcesFeedback starts inactive and stays hidden until the game
        // shows it.
        modals.loadingPopup = Panel("LoadingPopup", root, false).AddComponent<Popup>();
        modals.loadingText = Label("Text", modals.loadingPopup.transform);

        modals.warningPopup = Panel("PopupWarning", root, false).AddComponent<PopupWarning>();
        // Fields not assigned directly are set by name through Host.Set.
        Host.Set(modals.warningPopup, "bodyText", Label("Body", modals.warningPopup.transform));

        var question = Panel("PopupQuestion", root, false).AddComponent<PopupQuestion>();
        modals.questionPopup = question;
        Host.Set(question, "bodyText", Label("Body", question.transform));
        Host.Set(question, "posBtnText", Label("YesText", question.transform));
        Host.Set(question, "negBtnText", Label("NoText", question.transform));
        var yes = Panel("Yes", question.transform).AddComponent<Button>();
        // The Yes and No buttons call the question popup's Confirm and Decline.
        yes.onClick.AddListener(question.Confirm);
        var no = Panel("No", question.transform).AddComponent<Button>();
        no.onClick.AddListener(question.Decline);
        Host.Set(question, "posBtn", yes);
        Host.Set(question, "negBtn", no);

        var levelUp = Panel("PopupLevelUp", root, false).AddComponent<PopupLevelUp>();
        modals.levelUpPopup = levelUp;
        levelUp.levelText = Label("Level", levelUp.transform);
        levelUp.coinReward = Label("Coin", levelUp.transform);
        levelUp.cartridgeReward = Label("Cartridge", levelUp.transform);
        levelUp.rewardPanel = Panel("Rewards", levelUp.transform);
        // Six reward icons under Rewards, each with an Image and an empty iconStructs array.
        levelUp.icons = new IconChanger[6];
        for (int i = 0; i < levelUp.icons.Length; i++)
        {
            var icon = Panel("Icon" + i, levelUp.rewardPanel.transform).AddComponent<IconChanger>();
            icon.icon = icon.gameObject.AddComponent<Image>();
            icon.iconStructs = new InterfaceIconStruct[0];
            levelUp.icons[i] = icon;
        }
        levelUp.coinPos = Panel("CoinPos", levelUp.transform).transform;
        levelUp.cardPos = Panel("CardPos", levelUp.transform).transform;
        levelUp.audioLevelUp = Resources.Load<AudioClip>("Sounds/sound_LevelUp");

        var feedback = Panel("ResourcesFeedback", root).AddComponent<ResourcesFeedback>();
        modals.resourcesFeedback = feedback;
        Host.Set(feedback, "coinIcon", Host.Prefab("UI/CoinIcon", () => new GameObject("CoinIcon", typeof(Image))));
        Host.Set(feedback, "tapeIcon", Host.Prefab("UI/TapeIcon", () => new GameObject("TapeIcon", typeof(Image))));
        return modals;
    }

    /// <summary>
    /// A text label that also carries a CurrencyLabel for the given currency, plus an "Icon" child
    /// used as its icon transform.
    /// </summary>
    public static CurrencyLabel Currency(string name, Transform parent, CurrencyType type)
    {
        var label = Label(name, parent).gameObject.AddComponent<CurrencyLabel>();
        label.currency = type;
        label.icon = Panel("Icon", label.transform).transform;
        return label;
    }

    public static void MainMenu()
    {
        var canvas = Panel("Canvas", null).transform;
        Panel("GameSparksChecker", canvas).AddComponent<GameSparksChecker>();
        Panel("ConnectionWatcher", canvas).AddComponent<ConnectionWatcher>();

        var sound = Panel("Sound", canvas);
        var soundScene = sound.AddComponent<SoundScene>();
        // StartSound gets the SoundScene that sits on the same object.
        sound.AddComponent<StartSound>().soundScene = soundScene;

        var top = Panel("TopBar", canvas).transform;
        Currency("Coin", top, CurrencyType.COIN);
        Currency("Cartridge", top, CurrencyType.CARTRIDGE);
        Currency("Soda", top, CurrencyType.SODA);
        Currency("Fame", top, CurrencyType.FAME);

        // The HUDs come before the menu control, so their settings apply in their Awake first.
        var huds = new List<GameObject>();
        // Later lines depend on the positions in this array: index 5 is OptionsMenu, 6 is
        // MapaCity, and 0 to 8 fill the control's HUD fields. Program checks the same names.
        foreach (var name in new[] { "MainMenu", "MissoesMenu", "CharsMenu", "ArmasMenu", "LojaMenu", "OptionsMenu", "MapaCity", "PreLevelMenu", "OnlineModeSelect" })
            huds.Add(Panel(name, canvas));

        var config = huds[5].AddComponent<ConfigUI>();
        config.text = Label("SignInText", config.transform);
        config.textQuality = Label("QualityText", config.transform);
        config.textSoundBG = Label("MusicText", config.transform);
        config.textSoundFX = Label("EffectsText", config.transform);
        config.changeNick = Panel("ChangeNick", config.transform, false);
        // The AudioControl sits on a "Sound" child, but its text label is placed directly under
        // ConfigUI.
        Panel("Sound", config.transform).AddComponent<AudioControl>().textSound = Label("SoundText", config.transform);

        var map = huds[6].AddComponent<MapaMainMenu>();
        // Only Mapa0 starts active; Mapa1 and Mapa2 start hidden.
        map.mapas = new[] { Panel("Mapa0", map.transform), Panel("Mapa1", map.transform, false), Panel("Mapa2", map.transform, false) };

        var menu = Panel("MainMenuControl", canvas);
        var control = menu.AddComponent<MainMenuControl>();
        control.phoneBackButton = menu.AddComponent<PhoneBackButton>();
        control.campaignData = menu.AddComponent<CampaignData>();
        control.configUI = config;
        control.delayButtom = 0.5f;
        // The general huds list starts empty; each HUD is assigned to its own field below.
        control.huds = new List<GameObject>();
        control.historyHud = huds[0];
        control.missionHud = huds[1];
        control.charSelectHud = huds[2];
        control.armaSelectHud = huds[3];
        control.lojaSelectHud = huds[4];
        control.optionsHud = huds[5];
        control.mapaCityHud = huds[6];
        control.preLvlMenu = huds[7];
        control.onlineModeSelection = huds[8];
        // The top bar built above, plus new side and bottom bars, make up hudDisableLoading.
        control.hudDisableLoading = new[] { top.gameObject, Panel("SideBar", canvas), Panel("BottomBar", canvas) };
        // Program takes an active "ButtonSignIn" to mean game services are offline.
        control.buttonSinIn = Panel("ButtonSignIn", canvas);
        control.buttonRanking = Panel("ButtonRanking", canvas);
        control.buttonAchievements = Panel("ButtonAchievements", canvas);
        // The quest, hero and weapon alert icons start hidden.
        Host.Set(control, "questAlertIcon", Panel("QuestAlert", canvas, false));
        Host.Set(control, "heroAlertIcon", Panel("HeroAlert", canvas, false));
        Host.Set(control, "weaponAlertIcon", Panel("WeaponAlert", canvas, false));

        Campaign.Menu(canvas, control);

        var cheats = Panel("CheatCodes", canvas).AddComponent<CheatCodes>();
        cheats.panel = Panel("CheatPanel", cheats.transform, false);

        // The popups, menu screens and match parts are added after the menu control is fully
        // filled, and the last two receive that control.
        Popups(canvas);
        MenuScreens.Build(control);
        Match.Menu(control);
    }
}
