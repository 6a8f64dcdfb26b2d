/*
 * Checks the top-bar profile of a booted account and how its fame label and bar follow a grant:
 * 40/100 fills 0.4, and 30 more fame gives 70/100 and 0.7.
 */
using Xunit;

public class ProfileTests : MenuTest
{
    [Fact]
    public void TheProfileShowsTheAccountAndFollowsItsFame()
    {
        Boot();
        var profile = Find<PlayerProfile>();
        Assert.Equal(new[] { "Survivor", "1", "40/100" }, new[] { Shown("TopBar/Profile/Name"), Shown("TopBar/Profile/Level"), Shown("TopBar/Profile/Fame") });
        Assert.Equal(0.4f, profile.progressBar.fillAmount, 3);

        CurrencyManager.Instance.GrantCurrency(30, CurrencyType.FAME);
        Host.RunFrames(5);
        Assert.Equal("70/100", Shown("TopBar/Profile/Fame"));
        Assert.Equal(0.7f, profile.progressBar.fillAmount, 3);
    }
}
