/*
 * Runs the game's startup without a player: registers the scene builders, loads "Loading", then
 * steps frames through Host until the active scene is neither empty nor "Loading", giving up after
 * the limit of 60. While waiting, it prints the loading feedback and warning text each time it
 * changes. It then lets one more second of frames run and reports which scene is active. On the
 * main menu it also prints the account, the four currency labels, the HUD panels that can be found
 * and the sign-in state. The exit code is 1 if loading never ends or Host collected any exception.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Starts the game as the engine would: registers the scenes, loads "Loading" and runs frames
/// until the main menu or the tutorial level opens, printing what the screens show.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene("Loading");

        // Holds the last combined text, so a line is printed only when it changes; it starts null,
        // so the first non-blank text always prints.
        string shown = null;
        bool left = Host.RunUntil(() =>
        {
            string now = Shown("FeedbackText") + " " + Shown("PopupWarning/Body");
            if (now != shown && now.Trim() != "") Console.WriteLine("Loading: " + now.Trim());
            shown = now;
            string scene = SceneManager.GetActiveScene().name;
            // An empty scene name counts as still loading, as does "Loading" itself.
            return scene != "" && scene != "Loading";
        }, 60);
        if (!left)
        {
            Console.WriteLine("Loading did not finish.");
            return 1;
        }

        // Runs one more second of frames, so the new scene's components have had frames to fill
        // their labels before they are read.
        Host.RunSeconds(1);
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            Console.WriteLine("Player: " + AccountData.Instance.displayName + ", level " + AccountData.Instance.level);
            foreach (var name in new[] { "Coin", "Cartridge", "Soda", "Fame" })
                Console.WriteLine(name + ": " + Shown(name));
            Console.WriteLine("Open HUD: " + string.Join(", ", new[] { "MainMenu", "MissoesMenu", "CharsMenu", "ArmasMenu", "LojaMenu", "OptionsMenu", "MapaCity", "PreLevelMenu", "OnlineModeSelect" }.Where(h => GameObject.Find(h) != null)));
            Console.WriteLine("Game services: " + (GameObject.Find("ButtonSignIn") != null ? "offline, sign-in button shown" : "signed in"));
        }
        foreach (var error in Host.Exceptions)
            Console.WriteLine("Error: " + error.Message);
        // The result is 0 only when Host recorded no exceptions during the whole run.
        return Host.Exceptions.Count == 0 ? 0 : 1;
    }

    /// <summary>
    /// Returns the Text of the object at that path, such as "PopupWarning/Body". It returns "" when
    /// the object or its Text is missing, and GameObject.Find skips inactive objects, so a hidden
    /// popup also reads as "".
    /// </summary>
    static string Shown(string path)
    {
        var go = GameObject.Find(path);
        var text = go == null ? null : go.GetComponent<Text>();
        return text == null ? "" : text.text;
    }
}
