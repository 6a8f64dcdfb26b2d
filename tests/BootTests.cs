/*
 * Runs the Loading scene's steps and checks what each leaves behind: requests sent, store packs,
 * ads, player and meta data, the multiplayer connection and the top bar. The other tests fail
 * single requests or authentication and check that loading recovers, either by finishing without
 * skins or by reloading the scene, or that it routes an account without the tutorial elsewhere.
 */
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using Heyzap;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootLoadsEveryStepAndOpensTheMainMenu()
    {
        var skinsWhenLoaded = new List<int>();
        // Records the skin count at each onDataLoaded, so the final check shows one load per Boot,
        // with the skins already present.
        MetaData.Instance.onDataLoaded += () => skinsWhenLoaded.Add(MetaData.Instance.weaponSkin.Count + MetaData.Instance.heroesSkin.Count);
        Boot();

        // Authentication has to be the first request sent.
        Assert.Equal("DeviceAuthenticationRequest", GSBackend.Sent[0].Kind);
        Assert.Contains("ListVirtualGoodsRequest", GSBackend.Sent.Select(r => r.Kind));
        Assert.NotEmpty(IAPManager.Instance.TapePacks);
        Assert.True(HZIncentivizedAd.IsAvailable());
        Assert.False(string.IsNullOrEmpty(PlayerData.Instance.equippedHero));
        Assert.NotEmpty(PropertiesData.Instance.fameRequirements);
        Assert.NotEmpty(MetaData.Instance.weapons);
        Assert.Contains(MetaData.Instance.weapons.Values, w => w.ContainsKey("requirement"));
        Assert.NotNull(DataModels.DailyQuests.Quests);
        Assert.True(PhotonNetwork.connected);
        Assert.Equal(AccountData.Instance.displayName, PhotonNetwork.player.NickName);
        Assert.Equal(0, PhotonNetwork.player.CustomProperties["Kills"]);
        Assert.Equal(CurrencyManager.Instance.Coin.ToString(), Shown("TopBar/Coin"));

        // Back to the menu through loading, as after a level or a match.
        Boot();
        int skins = MetaData.Instance.weaponSkin.Count + MetaData.Instance.heroesSkin.Count;
        Assert.True(skins > 0);
        Assert.Equal(new[] { skins, skins }, skinsWhenLoaded);
    }

    [Fact]
    public void RefusedSkinRequestsLeaveTheSkinsOutAndLoadingStillFinishes()
    {
        // Failing the skin request empties both skin tables while weapons and heroes still load.
        GSBackend.FailRequests.Add("REQUEST_SKINS");
        Boot();

        Assert.NotEmpty(MetaData.Instance.weapons);
        Assert.NotEmpty(MetaData.Instance.heroes);
        Assert.Empty(MetaData.Instance.weaponSkin);
        Assert.Empty(MetaData.Instance.heroesSkin);
    }

    [Fact]
    public void ARefusedAccountLoadReloadsTheLoadingSceneWhichThenFinishesAlone()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        // The account request is failed only after weapon data has been requested, so the first
        // LoadingScreen has to be torn down within 15 seconds. The failures are cleared before the
        // reloaded scene runs.
        Assert.True(Host.RunUntil(() => Keys("LogEventRequest").Contains("REQUEST_WEAPON_DATA"), 10));
        GSBackend.FailRequests.Add("AccountDetailsRequest");
        var first = Find<LoadingScreen>();
        Assert.True(Host.RunUntil(() => first == null, 15));
        GSBackend.FailRequests.Clear();

        Assert.True(Host.RunUntil(() => ActiveScene == "MainMenu", 30));
        Host.RunFrames(3);
        Assert.Equal("Survivor", AccountData.Instance.displayName);
        // Across both runs the player data request is logged exactly once.
        Assert.Single(Keys("LogEventRequest"), k => k == "REQUEST_PLAYER_DATA");
    }

    [Fact]
    public void AnAccountWithoutTheTutorialGoesToTheTutorialLevel()
    {
        Boot();
        AccountData.Instance.SaveData("tutorialCompleted", "false");
        Host.RunFrames(5);

        // The tutorial flag was saved as false, so Boot expects the loading to end in this level.
        Boot("cid_mald_0");
        Assert.False(AccountData.Instance.tutorialCompleted);
    }

    [Fact]
    public void AFailedLoginWarnsAndReloadsWhenClosed()
    {
        // Failed authentication shows the same key in the popup and on the loading screen. Closing
        // the popup after authentication is restored reaches the main menu.
        GSBackend.FailAuthentication = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        Host.RunSeconds(1);

        var warning = Find<PopupWarning>();
        Assert.NotNull(warning);
        Assert.Equal("errorAuthenticating", Shown("PopupWarning/Body"));
        Assert.Equal("errorAuthenticating", Shown("LoadingScreen/Text"));

        GSBackend.FailAuthentication = false;
        warning.Close();
        Assert.True(Host.RunUntil(() => ActiveScene == "MainMenu", 30));
    }

    [Fact]
    public void AStalledStepReloadsTheLoadingScene()
    {
        GSBackend.FailAuthentication = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
        Host.RunSeconds(1);
        var first = Find<LoadingScreen>();

        // With authentication still failing, the first loading screen is gone after 15 seconds,
        // and its replacement has sent a second authentication request.
        Host.RunSeconds(15);

        Assert.True(first == null);
        Assert.NotNull(Find<LoadingScreen>());
        Assert.Equal(2, GSBackend.Sent.Count(r => r.Kind == "DeviceAuthenticationRequest"));
    }
}
