/*
 * Checks the main menu's HUD switching: only one of the listed HUDs is open at a time, and opening
 * the heroes menu clears the saved hero alert. A second OpenMenu called too soon is ignored, the
 * city and its three maps switch, and back asks to quit and quits on yes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    static readonly string[] Huds = { "MainMenu", "MissoesMenu", "CharsMenu", "ArmasMenu", "LojaMenu", "OptionsMenu", "MapaCity", "PreLevelMenu", "OnlineModeSelect" };

    /// <summary>
    /// Returns the listed HUD names found active, in list order; GameObject.Find skips inactive
    /// objects, so a hidden HUD is not counted.
    /// </summary>
    static string[] OpenHuds() { return Huds.Where(h => GameObject.Find(h) != null).ToArray(); }

    [Fact]
    public void MenusOpenOneAtATimeAndClearTheirAlert()
    {
        PlayerPrefs.SetInt("HeroAlert", 1);
        Boot();
        var menu = Find<MainMenuControl>();
        Assert.Equal(new[] { "MainMenu" }, OpenHuds());
        Assert.NotNull(GameObject.Find("HeroAlert"));

        menu.OpenMenu("CharsMenu");
        Assert.Equal(new[] { "CharsMenu" }, OpenHuds());
        Assert.Null(GameObject.Find("HeroAlert"));
        Assert.Equal(0, PlayerPrefs.GetInt("HeroAlert"));
        Assert.Null(GameObject.Find("ButtonSignIn"));

        // Called right after CharsMenu opened, this OpenMenu leaves CharsMenu on; one second later
        // the same call goes through.
        menu.OpenMenu("ArmasMenu");
        Assert.Equal(new[] { "CharsMenu" }, OpenHuds());
        Host.RunSeconds(1);
        menu.OpenMenu("ArmasMenu");
        Assert.Equal(new[] { "ArmasMenu" }, OpenHuds());
    }

    [Fact]
    public void TheCityAndItsMapsSwitch()
    {
        Boot();
        var menu = Find<MainMenuControl>();
        menu.BtnEnterCity(0);
        Assert.Equal(new[] { "MapaCity" }, OpenHuds());
        Assert.Equal(1, menu.phoneBackButton.wichScreen);

        Find<MapaMainMenu>().LoadMapa(2);
        Assert.Equal(new[] { "Mapa2" }, new[] { "Mapa0", "Mapa1", "Mapa2" }.Where(m => GameObject.Find(m) != null));

        menu.BtnLvlSelectCity(1);
        Assert.Equal(new[] { "PreLevelMenu" }, OpenHuds());
        menu.BtnBackCity();
        Assert.Contains("MainMenu", OpenHuds());
    }

    [Fact]
    public void BackAsksToQuitAndQuitsOnYes()
    {
        Boot();
        // Escape is pressed and released across two frames. The popup must ask closeApp, and
        // Confirm must request quit and remove the popup.
        Host.PressKey(KeyCode.Escape);
        Host.RunFrame();
        Host.ReleaseKey(KeyCode.Escape);
        Host.RunFrame();

        Assert.Equal("closeApp", Shown("PopupQuestion/Body"));
        Find<PopupQuestion>().Confirm();
        Assert.True(Host.QuitRequested);
        Assert.Null(Find<PopupQuestion>());
    }
}
