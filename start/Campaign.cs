/*
 * Builds the campaign menu's objects in code and wires their components together. RegisterMaps
 * hands each map's factory to Host.Prefab under its resource path, and Map lays out one level
 * button per level, each with a lock panel and three star images. Menu attaches the pre-level
 * panel, map screen and campaign grid to the menu control's existing objects, linking them as grid
 * to map screen to pre-level panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the campaign menu: the main menu's campaign grid, map screen and pre-level
/// panel, and the campaign map prefabs. Only layout; the game's classes do the work.
/// </summary>
public static class Campaign
{
    /// <summary>Map art per campaign "map_resource", with one level button per level of the campaign.</summary>
    public static void RegisterMaps()
    {
        // The second argument is the level count, so Map("Maps/Harbor", 3) yields buttons Level0
        // to Level2.
        Map("Maps/Maldonado", 4);
        Map("Maps/Harbor", 3);
    }

    public static GameObject Map(string path, int levels)
    {
        return Host.Prefab(path, () =>
        {
            // Names the object after the path's last segment, so "Maps/Maldonado" becomes
            // "Maldonado"; a path without a slash gives LastIndexOf -1, which keeps the whole
            // string.
            var map = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            var stars = map.AddComponent<MainMapStars>();
            stars.buttonParent = Scenes.Panel("Levels", map.transform);
            // A level count of zero or less leaves the Levels panel empty.
            for (int i = 0; i < levels; i++)
            {
                var level = Scenes.Panel("Level" + i, stars.buttonParent.transform).AddComponent<LevelButton>();
                level.button = level.gameObject.AddComponent<Button>();
                level.lockObj = Scenes.Panel("Lock", level.transform, false);
                level.stars = Stars(level.transform);
                level.emptyStarSprite = Resources.Load<Sprite>("UI/StarEmpty");
                level.filledStarSprite = Resources.Load<Sprite>("UI/StarFilled");
            }
            return map;
        });
    }

    static Image[] Stars(Transform parent)
    {
        // Both level buttons and the pre-level panel get three stars and load the same empty and
        // filled sprites.
        var stars = new Image[3];
        for (int i = 0; i < stars.Length; i++) stars[i] = Scenes.Panel("Star" + i, parent).AddComponent<Image>();
        return stars;
    }

    /// <summary>The campaign grid on the menu's history HUD, the map screen over it, and the pre-level HUD.</summary>
    public static void Menu(Transform canvas, MainMenuControl control)
    {
        var pre = control.preLvlMenu.AddComponent<PreLevelMenu>();
        pre.stars = Stars(pre.transform);
        pre.emptyStarSprite = Resources.Load<Sprite>("UI/StarEmpty");
        pre.filledStarSprite = Resources.Load<Sprite>("UI/StarFilled");
        pre.textRecord = Scenes.Label("Record", pre.transform);
        var labels = new[] { "LevelName", "Objective1", "Objective2", "Objective3", "CampaignName" };
        // Each label's array index is cast to DataLabelType, so this array's order must match the
        // enum's; reordering either one changes what each label is given.
        for (int i = 0; i < labels.Length; i++)
            Scenes.Label(labels[i], pre.transform).gameObject.AddComponent<DataLabels>().type = (DataLabels.DataLabelType)i;
        // Play and Night call the same BtnEnterLvl and differ only by its flag: false for Play,
        // true for Night.
        Scenes.Panel("Play", pre.transform).AddComponent<Button>().onClick.AddListener(() => control.BtnEnterLvl(false));
        pre.buttonNight = Scenes.Panel("Night", pre.transform).AddComponent<Button>();
        pre.buttonNight.onClick.AddListener(() => control.BtnEnterLvl(true));

        var mapScreen = Scenes.Panel("MapScreen", canvas, false).AddComponent<MapScreen>();
        mapScreen.mapParent = Scenes.Panel("MapParent", mapScreen.transform).transform;
        // The pre-level panel is built first because the map screen stores it here, and the
        // campaign menu then stores the map screen.
        mapScreen.preLevelMenu = pre;

        var menu = control.historyHud.AddComponent<CampaignMenu>();
        menu.grid = Scenes.Panel("CampaignGrid", menu.transform).AddComponent<GridLayoutGroup>();
        menu.mapScreen = mapScreen;
        // The campaign button is its own prefab factory, and each button gets its own CampaignData
        // component.
        menu.campaignButton = Host.Prefab("UI/CampaignButton", () =>
        {
            var go = new GameObject("CampaignButton");
            var button = go.AddComponent<CampaignButton>();
            button.data = go.AddComponent<CampaignData>();
            button.campaignName = Scenes.Label("Name", go.transform);
            button.stars = Scenes.Label("Stars", go.transform);
            go.AddComponent<Button>().onClick.AddListener(button.OnClick);
            return go;
        });
    }
}
