using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a reset engine with the start's scenes registered.</summary>
public abstract class GameTest : System.IDisposable
{
    protected GameTest()
    {
        Host.Reset();
        Scenes.Register();
    }

    /// <summary>Nothing the game ran may have thrown.</summary>
    public void Dispose()
    {
        if (Host.Exceptions.Count > 0)
            throw new System.AggregateException(Host.Exceptions);
    }

    protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>Loads "Loading" and runs until the next scene has started.</summary>
    protected static void Boot(string expectedScene = "MainMenu")
    {
        SceneManager.LoadScene("Loading");
        Host.RunFrame();
        Assert.True(Host.RunUntil(() => ActiveScene != "" && ActiveScene != "Loading", 30), "loading did not finish");
        Assert.Equal(expectedScene, ActiveScene);
        Host.RunFrames(3);
    }

    protected static string Shown(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    protected static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    protected static string[] Keys(string kind)
    {
        return GameSparks.Core.GSBackend.Sent.Where(r => r.Kind == kind).Select(r => r.EventKey).ToArray();
    }
}
