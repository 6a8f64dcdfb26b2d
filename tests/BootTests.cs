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
        Boot();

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
    }

    [Fact]
    public void AnAccountWithoutTheTutorialGoesToTheTutorialLevel()
    {
        Boot();
        AccountData.Instance.SaveData("tutorialCompleted", "false");
        Host.RunFrames(5);

        Boot("cid_mald_0");
        Assert.False(AccountData.Instance.tutorialCompleted);
    }

    [Fact]
    public void AFailedLoginWarnsAndReloadsWhenClosed()
    {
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

        Host.RunSeconds(15);

        Assert.True(first == null);
        Assert.NotNull(Find<LoadingScreen>());
        Assert.Equal(2, GSBackend.Sent.Count(r => r.Kind == "DeviceAuthenticationRequest"));
    }
}
