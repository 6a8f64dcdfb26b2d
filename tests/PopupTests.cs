/*
 * Exercises the modal popups opened through static Modals methods: a warning, a yes/no question, a
 * loading popup and, in a second class, the flying currency feedback. Each test opens a popup,
 * reads its labels with Shown, closes it by a call, a key or a button, and checks which callback
 * ran, that the popup object is gone and that Modals.Instance.isPopupOpen is false again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PopupTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for every Fact, so each test starts from a freshly built Popups
    /// scene that has already run one frame.
    /// </summary>
    public PopupTests()
    {
        Host.Build(() => Scenes.Popups(null));
        Host.RunFrame();
    }

    [Fact]
    public void AWarningShowsItsTermAndRunsItsActionOnClose()
    {
        int closed = 0;
        // The counter shows the close callback runs exactly once: closed must read 1 after Close.
        Modals.ShowWarningPopup("noConnection", () => closed++);
        Assert.True(Modals.Instance.isPopupOpen);
        Assert.Equal("noConnection", Shown("PopupWarning/Body"));

        Find<PopupWarning>().Close();

        Assert.Equal(1, closed);
        Assert.Null(Find<PopupWarning>());
        Assert.False(Modals.Instance.isPopupOpen);
    }

    [Fact]
    public void EscapeOnAQuestionRunsItsNegativeAction()
    {
        string answer = null;
        Modals.ShowQuestionPopup(() => answer = "yes", () => answer = "no", "buy?", "Yes", "No");
        Host.RunFrame();
        Assert.Equal("Yes", Shown("PopupQuestion/YesText"));

        // The key is read on the next frame, and it must pick the negative callback, so answer
        // ends as "no".
        Host.PressKey(KeyCode.Escape);
        Host.RunFrame();

        Assert.Equal("no", answer);
        Assert.Null(Find<PopupQuestion>());
        Assert.False(Modals.Instance.isPopupOpen);
    }

    [Fact]
    public void TheQuestionButtonsRunTheirActions()
    {
        string answer = null;
        Modals.ShowQuestionPopup(() => answer = "yes", () => answer = "no", "buy?", "", "");
        GameObject.Find("PopupQuestion/No").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal("no", answer);

        // A null negative callback is accepted here, and empty button labels still leave both
        // buttons working.
        Modals.ShowQuestionPopup(() => answer = "yes", null, "buy?", "", "");
        GameObject.Find("PopupQuestion/Yes").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal("yes", answer);
        Assert.Null(Find<PopupQuestion>());
    }

    [Fact]
    public void LoadingStaysOpenUntilTheLoadEnds()
    {
        Modals.ShowLoading("collectingRewards");
        Assert.Equal("collectingRewards", Shown("LoadingPopup/Text"));
        Assert.True(Modals.Instance.isPopupOpen);

        Modals.Instance.onLoadEnded();

        Assert.Null(GameObject.Find("LoadingPopup"));
        Assert.False(Modals.Instance.isPopupOpen);
    }
}

public class ResourcesFeedbackTests : GameTest
{
    [Fact]
    public void CurrencyIconsFlyToTheirLabel()
    {
        Boot();
        var target = GameObject.Find("TopBar/Cartridge/Icon").transform.position;

        // Starting at screen point (300, 200), the feedback has ten TapeIcon children two frames
        // later; after two seconds the first sits on the cartridge icon's position and every icon
        // is inactive.
        Modals.ShowResourcesFeedback(new Vector3(300, 200, 0), CurrencyType.CARTRIDGE);
        Host.RunFrames(2);
        var tapes = Find<ResourcesFeedback>().GetComponentsInChildren<Transform>().Where(t => t.name.StartsWith("TapeIcon")).ToList();
        Assert.Equal(10, tapes.Count);

        Host.RunSeconds(2);
        Assert.Equal(target, tapes[0].position);
        Assert.All(tapes, t => Assert.False(t.gameObject.activeSelf));
    }
}
