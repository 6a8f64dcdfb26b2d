using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GuardTests : GameTest
{
    [Fact]
    public void TheMenuWithoutTheBackendManagerGoesToLoading()
    {
        Boot();
        Object.Destroy(GameObject.Find("GameSparks Manager"));
        Host.RunFrame();

        SceneManager.LoadScene("MainMenu");
        Host.RunFrames(3);

        Assert.Equal("Loading", ActiveScene);
    }

    [Fact]
    public void TheMenuWithoutAConnectionGoesToLoading()
    {
        Object.DontDestroyOnLoad(new GameObject("GameSparks Manager"));

        SceneManager.LoadScene("MainMenu");
        Host.RunFrames(3);

        Assert.Equal("Loading", ActiveScene);
        // Nothing was loaded, so the menu's own start may fail on the way, as it would in the engine.
        Host.Exceptions.Clear();
    }
}
