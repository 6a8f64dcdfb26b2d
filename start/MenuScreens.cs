/*
 * Builds the main menu's UI under the canvas that holds MainMenuControl. Build creates each screen
 * in a fixed order, adding panels, labels, images and buttons and wiring them into the game's menu
 * components. Some fields are assigned directly; others are set through Host.Set by field name.
 * Small helpers give the hero and weapon menus the same equip button, list buttons, skin buttons
 * and lock colours. The static id tables decide how many list buttons and icon entries those menus
 * get. The daily mission table is built here too, and DailyMissionNames is public so other code
 * can get the same tracker names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// The main menu's screens, as the engine's scene holds them: hero and weapon menus in
/// their HUDs, the store, quests and missions, the daily crate and reward, the profile. Only layout
/// and inspector values; the game's classes do the work.
/// </summary>
public static class MenuScreens
{
    // The items each menu's buttons stand for (set in the inspector, as the scene does).
    static readonly string[] Heroes = { "5c0a1f0000000000a1000001", "5c0a1f0000000000a1000002", "5c0a1f0000000000a1000003" };
    /// <summary>
    /// Only the weapon list uses these ids, one button each.
    /// </summary>
    static readonly string[] Weapons = { "5c0a1f0000000000c1000001", "5c0a1f0000000000c1000002", "5c0a1f0000000000c1000003" };
    /// <summary>
    /// These ids feed only the weapon menu's icon changer; the weapon skin buttons stay at three
    /// however long this array is.
    /// </summary>
    static readonly string[] WeaponSkins = { "5c0a1f0000000000d1000101", "5c0a1f0000000000d1000102", "5c0a1f0000000000d1000103",
        "5c0a1f0000000000d1000201", "5c0a1f0000000000d1000202", "5c0a1f0000000000d1000203",
        "5c0a1f0000000000d1000301", "5c0a1f0000000000d1000302", "5c0a1f0000000000d1000303" };

    /// <summary>
    /// Shared by several screens: Locked also serves as the blocked equip colour and the collected
    /// colour in the store and daily reward, Unlocked as the store's basic colour and the crate
    /// item's only rarity colour, and Chosen as the enabled equip colour.
    /// </summary>
    static readonly Color Locked = new Color(0.3f, 0.3f, 0.3f), Unlocked = new Color(1, 1, 1), Chosen = new Color(1, 0.8f, 0);

    /// <summary>
    /// The ResourcesFeedback found under the canvas is passed to both the store and the daily
    /// reward, so they share one instance. Every HUD reached through control must already exist,
    /// since each screen is parented to one of them.
    /// </summary>
    public static void Build(MainMenuControl control)
    {
        var canvas = control.transform.parent;
        var feedback = canvas.GetComponentInChildren<ResourcesFeedback>();
        Scenes.Panel("EventSystem", canvas).AddComponent<EventSystem>();
        HeroMenu(control.charSelectHud);
        WeaponMenu(control.armaSelectHud);
        Store(control.lojaSelectHud, feedback);
        Quests(control.missionHud);
        Missions(control.missionHud);
        var crate = Crate(canvas);
        // The crate panel is built before this button so the click lambda can capture it and open
        // it through OpenHud.
        Button("CrateButton", control.historyHud.transform, () => control.OpenHud(crate));
        DailyReward(canvas, feedback);
        // The profile hangs under the first entry of hudDisableLoading, so that array needs at
        // least one element here.
        Profile(control.hudDisableLoading[0].transform);
    }

    static Image Image(string name, Transform parent) { return Scenes.Panel(name, parent).AddComponent<Image>(); }

    static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick) { return Click(Scenes.Panel(name, parent), onClick); }

    /// <summary>
    /// Adds the Button to an existing object, so callers can make an Image they already hold
    /// clickable.
    /// </summary>
    static Button Click(GameObject go, UnityEngine.Events.UnityAction onClick)
    {
        var button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static IconChanger Icon(GameObject go)
    {
        var icon = go.AddComponent<IconChanger>();
        // In SkinButton the object already carries the background Image added for buttonBG, so the
        // icon reuses that image instead of adding a second one.
        icon.icon = go.GetComponent<Image>() ?? go.AddComponent<Image>();
        // Starts with no entries; ItemIcons replaces the array, while skin buttons keep it empty.
        icon.iconStructs = new InterfaceIconStruct[0];
        return icon;
    }

    /// <summary>One icon per item id: sprite "Icons/&lt;id&gt;", term the item's id.</summary>
    static IconChanger ItemIcons(string name, Transform parent, string[] ids)
    {
        var icon = Icon(Scenes.Panel(name, parent));
        // One entry per id, each with a one-element ID array; the hero menu gets three entries and
        // the weapon menu nine, one per WeaponSkins id.
        icon.iconStructs = System.Array.ConvertAll(ids, id => new InterfaceIconStruct { ID = new[] { id }, iconImage = Resources.Load<Sprite>("Icons/" + id), text1 = id });
        return icon;
    }

    /// <summary>The equip/buy button with its label and colours (same field names on both menus).</summary>
    static void EquipButton(MonoBehaviour menu, UnityEngine.Events.UnityAction equip)
    {
        // CharMenu and WeaponMenu use the same private field names, so setting them by name lets
        // one helper serve both; the caller then sets the colours that differ between the menus.
        var button = Image("Equip", menu.transform);
        Host.Set(menu, "equipButton", button);
        Host.Set(menu, "equipButtonText", Scenes.Label("Text", button.transform));
        Host.Set(menu, "equipButtonBuy", Color.blue);
        Host.Set(menu, "equipButtonBlocked", Locked);
        // The Button is added to the equip image itself, so the whole image is the click target.
        Click(button.gameObject, equip);
    }

    static void Colors(Component button)
    {
        Host.Set(button, "lockedColor", Locked);
        Host.Set(button, "unlockedColor", Unlocked);
        Host.Set(button, "chosenColor", Chosen);
    }

    /// <summary>A hero or weapon button of the list: background and colours.</summary>
    static void ItemButton(Component button)
    {
        // The background is added to the button's own object rather than to a child panel.
        Host.Set(button, "buttonBG", button.gameObject.AddComponent<Image>());
        Colors(button);
    }

    /// <summary>A skin button: name, level, price with its currency icons, and its icon.</summary>
    static void SkinButton(Component button, string levelField)
    {
        var t = button.transform;
        Host.Set(button, "buttonBG", button.gameObject.AddComponent<Image>());
        Host.Set(button, "buttonSelection", Image("Selection", t));
        Host.Set(button, "buttonText", Scenes.Label("Name", t));
        // The level label's field name differs by menu: the hero menu passes textLvl and the
        // weapon menu passes starText.
        Host.Set(button, levelField, Scenes.Label("Level", t));
        var price = Scenes.Panel("Price", t);
        Host.Set(button, "pricePanel", price);
        Host.Set(button, "priceText", Scenes.Label("Text", price.transform));
        Host.Set(button, "coinSprite", Scenes.Panel("Coin", price.transform));
        Host.Set(button, "cartridgeSprite", Scenes.Panel("Cartridge", price.transform));
        // Added last, so it picks up the buttonBG image set above.
        Icon(button.gameObject);
    }

    static void HeroMenu(GameObject hud)
    {
        var t = hud.transform;
        var menu = hud.AddComponent<CharMenu>();
        menu.textHealth = Scenes.Label("Health", t);
        menu.textSpeed = Scenes.Label("Speed", t);
        menu.charName = Scenes.Label("Name", t);
        menu.maxHP = Image("HealthBar", t);
        menu.speed = Image("SpeedBar", t);
        EquipButton(menu, menu.Equip);
        menu.equipButtonEquip = Chosen;
        // One chained assignment gives both states the same grey.
        menu.equipButtonAlreadyEquipped = menu.equipButtonNoChar = Color.gray;
        menu.renderHERO = Scenes.Panel("Render", t);
        // The body is nested under the render panel, and RotateOnTouch goes on the body.
        menu.characterParent = Scenes.Panel("Body", menu.renderHERO.transform).transform;
        menu.characterParent.gameObject.AddComponent<RotateOnTouch>().speed = 1;
        menu.iconManager = ItemIcons("Icon", t, Heroes);

        var list = Scenes.Panel("Heroes", t).transform;
        // The array is sized from Heroes, so adding an id adds a button and a CharData.
        menu.chars = new CharData[Heroes.Length];
        for (int i = 0; i < Heroes.Length; i++)
        {
            var go = Scenes.Panel("Hero" + i, list);
            // data is declared inside the loop body, so each click lambda captures its own
            // CharData, and SelectChar receives the hero of the pressed button.
            var data = menu.chars[i] = go.AddComponent<CharData>();
            data.id = Heroes[i];
            data.loadType = WeaponLoadType.METADATA;
            var button = go.AddComponent<SelectCharacterButtom>();
            ItemButton(button);
            button.buttonIcon = Image("Icon", go.transform);
            Click(go, () => menu.SelectChar(data));
        }

        var skins = Scenes.Panel("Skins", t).transform;
        // Always three skin buttons, whatever the hero count. Only the first is flagged as
        // firstSkin.
        menu.charSkinsButtons = new CharSkinData[3];
        for (int i = 0; i < 3; i++)
        {
            var go = Scenes.Panel("Skin" + i, skins);
            menu.charSkinsButtons[i] = go.AddComponent<CharSkinData>();
            var button = go.AddComponent<SelectSkinCharacter>();
            button.charMenu = menu;
            button.firstSkin = i == 0;
            SkinButton(button, "textLvl");
            Click(go, button.ChangeSkin);
        }

        // The preview models: a model per skin, carrying mesh and animator (the bodies are the start's heroes).
        foreach (var hero in Hero.Skins)
            foreach (var skin in hero.Value)
                Host.Prefab(hero.Key + "/" + skin, () => HeroModel(skin));
    }

    static GameObject HeroModel(string name)
    {
        var go = new GameObject(name);
        // CharCustomization gets the renderer added on the same object; the mesh and the animator
        // controller below both carry the skin's name.
        go.AddComponent<CharCustomization>().skinnedMesh = go.AddComponent<SkinnedMeshRenderer>();
        go.GetComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { name = name };
        go.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { name = name };
        return go;
    }

    static void WeaponMenu(GameObject hud)
    {
        var t = hud.transform;
        var menu = hud.AddComponent<WeaponMenu>();
        // Each label is named after the field it fills, eight stats set by name.
        foreach (var stat in new[] { "damageText", "bulletsInMagText", "rateOfFireText", "reloadSpeed", "criticalChance", "stability", "handling", "range" })
            Host.Set(menu, stat, Scenes.Label(stat, t));
        menu.weaponName = Scenes.Label("Name", t);
        menu.localize = Scenes.Label("Title", t).gameObject.AddComponent<Localize>();
        EquipButton(menu, menu.Equip);
        menu.equipButtonEnabled = Chosen;
        menu.equipButtonEquipped = menu.equipButtonNoWeapon = Color.gray;
        menu.renderWEAPON = Scenes.Panel("Render", t);
        menu.pivotEffect = menu.renderWEAPON.transform;
        menu.meshFilter = menu.renderWEAPON.AddComponent<MeshFilter>();
        menu.meshRenderer = menu.renderWEAPON.AddComponent<MeshRenderer>();
        menu.renderWEAPON.AddComponent<RotateOnTouch>().speed = 1;
        // The weapon menu's icons come from WeaponSkins, not from Weapons.
        menu.iconManager = ItemIcons("Icon", t, WeaponSkins);

        var list = Scenes.Panel("Weapons", t).transform;
        menu.weapons = new WeaponData[Weapons.Length];
        for (int i = 0; i < Weapons.Length; i++)
        {
            var go = Scenes.Panel("Weapon" + i, list);
            var data = menu.weapons[i] = go.AddComponent<WeaponData>();
            data.id = Weapons[i];
            var button = go.AddComponent<SelectWeaponButton>();
            // The button and the WeaponData carry the same id.
            button.ID = Weapons[i];
            ItemButton(button);
            button.textLvl = Scenes.Label("Level", go.transform);
            Click(go, () => menu.SelectWeapon(data));
        }

        var skins = Scenes.Panel("Skins", t).transform;
        menu.weaponSkinButtons = new WeaponSkinData[3];
        for (int i = 0; i < 3; i++)
        {
            var go = Scenes.Panel("Skin" + i, skins);
            menu.weaponSkinButtons[i] = go.AddComponent<WeaponSkinData>();
            menu.weaponSkinButtons[i].first = i == 0;
            var button = go.AddComponent<SelectSkinWeapon>();
            button.weaponMenu = menu;
            // The first flag is set both on the skin data and on its button, and only for index 0.
            button.first = i == 0;
            SkinButton(button, "starText");
            // Weapon skin buttons also take the lock colours; hero skin buttons do not.
            Colors(button);
            Click(go, button.ChangeSkin);
        }

        // The preview models: a mesh and materials per skin, where the menu loads them.
        foreach (var weapon in Hero.Weapons)
            for (int i = 1; i < weapon.Value.Length; i++)
                Host.Prefab("Weapon_Skins/" + weapon.Key + "/" + weapon.Value[i], () => WeaponModel(weapon.Value[i]));
    }

    static GameObject WeaponModel(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
        go.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material { name = name } };
        return go;
    }

    static void Store(GameObject hud, ResourcesFeedback feedback)
    {
        var t = hud.transform;
        var store = hud.AddComponent<StoreMenuHandler>();
        store.coinLabel = Scenes.Currency("Coin", t, CurrencyType.COIN);
        store.tapeLabel = Scenes.Currency("Cartridge", t, CurrencyType.CARTRIDGE);
        // The collected states all use Locked and the basic states Unlocked, for the button and
        // both currency backgrounds alike.
        store.collectedColor = store.collectedColorCoinBG = store.collectedColorTapeBG = Locked;
        store.basicColor = store.basicColorCoinBG = store.basicColorTapeBG = Unlocked;
        Host.Set(store, "resourcesFeedback", feedback);

        // Index 0 holds the coin text and index 1 the tape text, matching the loop's order.
        var free = new Text[2];
        foreach (var kind in new[] { "Coin", "Tape" })
        {
            var image = Image("Free" + kind, t);
            // The cast gives the conditional a delegate type; C# cannot infer one from two bare
            // method groups.
            var button = Click(image.gameObject, kind == "Coin" ? (UnityEngine.Events.UnityAction)store.OnClickFreeCoins : store.OnClickFreeTapes);
            // Field names are built from the kind, for example "freeTapeButton", "freeTapeImage"
            // and "freeTapeImageBG".
            Host.Set(store, "free" + kind + "Button", button);
            Host.Set(store, "free" + kind + "Image", image);
            Host.Set(store, "free" + kind + "ImageBG", Image("BG", image.transform));
            free[kind == "Coin" ? 0 : 1] = Scenes.Label("Text", image.transform);
        }
        Host.Set(store, "freeTexts", free);

        // The price labels are ordered coin promo, then tape promo.
        Host.Set(store, "promoPriceTexts", new[]
        {
            Scenes.Label("Price", Button("CoinPromo", t, store.OnClickCoinPromo).transform),
            Scenes.Label("Price", Button("TapePromo", t, store.OnClickTapePromo).transform),
        });
        var tapePrices = new Text[4];
        for (int i = 0; i < tapePrices.Length; i++)
        {
            // The copy gives each lambda its own value; a C# for loop shares one i, so without the
            // copy every button would see its final value of 4. TapePack2 calls
            // OnClickTapePack(2).
            int pack = i;
            tapePrices[i] = Scenes.Label("Price", Button("TapePack" + i, t, () => store.OnClickTapePack(pack)).transform);
        }
        Host.Set(store, "tapePriceTexts", tapePrices);
        // Five coin pack buttons, with no price labels stored for them.
        for (int i = 0; i < 5; i++)
        {
            int pack = i;
            Button("CoinPack" + i, t, () => store.OnClickCoinPack(pack));
        }
    }

    static void Quests(GameObject hud)
    {
        var quests = Scenes.Panel("Quests", hud.transform).AddComponent<DailyQuestsHandler>();
        Host.Set(quests, "timerText", Scenes.Label("Timer", quests.transform));
        var cards = new DailyQuestCard[3];
        for (int i = 0; i < cards.Length; i++)
        {
            // index is copied for the same reason as pack in the store, so each card reports its
            // own slot, 0 to 2.
            int index = i;
            var card = cards[i] = Scenes.Panel("Quest" + i, quests.transform).AddComponent<DailyQuestCard>();
            var t = card.transform;
            Host.Set(card, "questButton", Click(card.gameObject, () => card.OnClickedCollectReward(index)));
            Host.Set(card, "progressBar", Image("Progress", t));
            foreach (var text in new[] { "titleText", "missionText", "infoText", "coinRewardText", "cartridgeRewardText", "progressText" })
                Host.Set(card, text, Scenes.Label(text, t));
            Host.Set(card, "fadeComplete", Scenes.Panel("Fade", t, false));
            Host.Set(card, "rewardInfo", Scenes.Panel("Collected", t, false));
            Host.Set(card, "coinIcon", Scenes.Panel("CoinIcon", t).transform);
            Host.Set(card, "cartridgeIcon", Scenes.Panel("CartridgeIcon", t).transform);
        }
        // The cards are handed over only after all three are built.
        Host.Set(quests, "dailyQuestCards", cards);
    }

    static DailyMissions.Missions Mission(int id, string name, string info, int ticks, int coin, int cartridge)
    {
        // missionInfo2 is derived from the name, so "mission_rescue" gives "mission_rescue_info";
        // reward1 takes the coin amount and reward2 the cartridge amount.
        return new DailyMissions.Missions { missionID = id, missionName = name, missionInfo = info, missionInfo2 = name + "_info", totalTick = ticks, reward1 = coin, reward2 = cartridge };
    }

    /// <summary>The daily missions: a finished level counts for id 1, a zombie killed for ids 3 to 5.</summary>
    static DailyMissions.Missions[] DailyMissionList()
    {
        // The ids run 1 to 6 in order, so each mission's position in DailyMissionNames equals its
        // id.
        return new[]
        {
            Mission(1, "mission_finish_levels", "Finish 3 levels", 3, 150, 5),
            Mission(2, "mission_win_matches", "Win 2 matches", 2, 200, 5),
            Mission(3, "mission_kill_zombies", "Kill 100 zombies", 100, 150, 10),
            Mission(4, "mission_kill_zombies_25", "Kill 25 zombies", 25, 100, 5),
            Mission(5, "mission_kill_zombies_250", "Kill 250 zombies", 250, 250, 10),
            Mission(6, "mission_rescue", "Rescue 5 survivors", 5, 300, 15),
        };
    }

    /// <summary>The mission tracker's names, in the menu and in the levels: the missions by their ids (1-based: entry 0 is none).</summary>
    public static string[] DailyMissionNames()
    {
        // Entry 0 comes first so that the next name lands at index 1. For example, id 4 maps to
        // names[4], "mission_kill_zombies_25".
        var names = new List<string> { "" };
        foreach (var m in DailyMissionList()) names.Add(m.missionName);
        return names.ToArray();
    }

    static void Missions(GameObject hud)
    {
        var go = Scenes.Panel("Missions", hud.transform);
        var missions = go.AddComponent<DailyMissions>();
        missions.dailyMissionsData = go.AddComponent<DailyMissionData>();
        missions.popUpReward = Scenes.Panel("RewardPopup", go.transform, false);
        // listMissions starts empty, while missions holds all six definitions.
        missions.listMissions = new List<DailyMissions.Missions>();
        missions.missions = DailyMissionList();
        // The manager on the same object gets the same name table that Missions.Screens gives the
        // level HUD.
        go.AddComponent<DailyMissionManager>().missionNames = DailyMissionNames();

        // Three cards, each holding its DailyMissions owner and its slot number, 0 to 2.
        missions.dailyMissionCards = new DailyMissionCard[3];
        for (int i = 0; i < 3; i++)
        {
            var card = missions.dailyMissionCards[i] = Scenes.Panel("Mission" + i, go.transform).AddComponent<DailyMissionCard>();
            var t = card.transform;
            card.dailyMissions = missions;
            card.cardNumber = i;
            card.titleText = Scenes.Label("Title", t);
            card.missionText = Scenes.Label("Mission", t);
            card.infoText = Scenes.Label("Info", t);
            card.reward1Text = Scenes.Label("Coin", t);
            card.reward2Text = Scenes.Label("Cartridge", t);
            card.tickText = Scenes.Label("Ticks", t);
            card.progressBar = Image("Progress", t);
            card.fade = Scenes.Panel("Fade", t, false);
            card.reward = Scenes.Panel("Reward", t, false);
        }
    }

    static GameObject Crate(Transform canvas)
    {
        var go = Scenes.Panel("CratePanel", canvas, false);
        var t = go.transform;
        var crate = go.AddComponent<CratePanel>();
        crate.closedChest = Scenes.Panel("Closed", t);
        crate.openedChest = Scenes.Panel("Opened", t, false);
        Button("Open", t, crate.ShowLoot);
        crate.goldSprite = Resources.Load<Sprite>("UI/Gold");
        crate.diamondSprite = Resources.Load<Sprite>("UI/Diamond");
        crate.fuelSprite = Resources.Load<Sprite>("UI/Fuel");
        crate.weaponSprite = Resources.Load<Sprite>("UI/Weapon");

        crate.currencyRewardGO = Scenes.Panel("Currency", t, false);
        // The currency reward gets one name label, and the weapon reward gets six.
        var currency = ChestItem(crate.currencyRewardGO, 1);
        // The balance label is bound to the coin currency.
        currency.currencyLabel = Scenes.Currency("Balance", currency.transform, CurrencyType.COIN);

        crate.weaponRewardGO = Scenes.Panel("Weapon", t, false);
        ChestItem(crate.weaponRewardGO, 6);
        var item = Scenes.Panel("Item", crate.weaponRewardGO.transform).AddComponent<InventoryItem>();
        item.data = item.gameObject.AddComponent<WeaponData>();
        item.weaponName = Scenes.Label("Name", item.transform);
        item.weaponPower = Scenes.Label("Power", item.transform);
        item.weaponImage = Image("Image", item.transform);
        item.rarityImage = Image("Rarity", item.transform);
        // One rarity colour only, and an empty plus array.
        item.rarityColors = new[] { Unlocked };
        item.plus = new GameObject[0];
        return go;
    }

    static ChestItem ChestItem(GameObject go, int names)
    {
        // The Animator is added before the ChestItem component, on the same object.
        go.AddComponent<Animator>();
        var item = go.AddComponent<ChestItem>();
        item.amountText = Scenes.Label("Amount", go.transform);
        item.images = new[] { Image("Image", go.transform) };
        item.names = new Text[names];
        // Labels are named Name0, Name1 and so on, one per requested count.
        for (int i = 0; i < names; i++) item.names[i] = Scenes.Label("Name" + i, go.transform);
        return item;
    }

    static void DailyReward(Transform canvas, ResourcesFeedback feedback)
    {
        var popup = Scenes.Panel("DailyRewardPopup", canvas).AddComponent<DailyRewardPopup>();
        popup.bodyText = Scenes.Label("Body", popup.transform);
        var window = Scenes.Panel("Window", popup.transform, false);
        Host.Set(popup, "popupParent", window);
        Host.Set(popup, "resourcesFeedback", feedback);
        // Seven day items; every day's button calls the same GetReward handler on the popup.
        popup.items = new RewardItem[7];
        for (int i = 0; i < popup.items.Length; i++)
        {
            var day = popup.items[i] = Scenes.Panel("Day" + i, window.transform).AddComponent<RewardItem>();
            day.dayText = Scenes.Label("Day", day.transform);
            day.valueText = Scenes.Label("Value", day.transform);
            // The icon order is Soft, Hard, Chest for every day.
            day.icons = new[] { Image("Soft", day.transform), Image("Hard", day.transform), Image("Chest", day.transform) };
            day.button = Click(day.gameObject, popup.GetReward);
            day.collectedMark = Scenes.Panel("Collected", day.transform, false);
            // A collected day takes the Locked colour.
            day.collectedColor = Locked;
        }
    }

    static void Profile(Transform top)
    {
        var profile = Scenes.Panel("Profile", top).AddComponent<PlayerProfile>();
        profile.playerNameText = Scenes.Label("Name", profile.transform);
        profile.levelText = Scenes.Label("Level", profile.transform);
        profile.fameText = Scenes.Label("Fame", profile.transform);
        // The fame bar is an Image beside the three labels on the profile panel.
        profile.progressBar = Image("FameBar", profile.transform);
    }
}
