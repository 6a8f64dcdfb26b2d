using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Part-2 screens are used as a player does: menus opened from the main menu, buttons tapped.</summary>
public abstract class MenuTest : GameTest
{
    protected static MainMenuControl Menu { get { return Find<MainMenuControl>(); } }

    /// <summary>Opens a HUD from the main menu and lets its data arrive.</summary>
    protected static void Open(string hud)
    {
        Host.RunSeconds(0.6f);
        Menu.OpenMenu(hud);
        Host.RunFrames(5);
    }

    /// <summary>Taps each skin button of a menu in turn and reads its equip button.</summary>
    protected static string[] SkinStates(string hud)
    {
        var states = new string[3];
        for (int i = 0; i < 3; i++)
        {
            Tap(hud + "/Skins/Skin" + i);
            states[i] = Shown(hud + "/Equip/Text");
        }
        return states;
    }

    /// <summary>Taps a skin button, then the equip button; a question asked is answered yes and returned.</summary>
    protected static string Equip(string hud, int skin)
    {
        Tap(hud + "/Skins/Skin" + skin);
        Tap(hud + "/Equip", 10);
        if (GameObject.Find("PopupQuestion") == null) return null;
        string question = Shown("PopupQuestion/Body");
        Tap("PopupQuestion/Yes", 10);
        return question;
    }

    /// <summary>The TYPE of each inventory request sent after the first <paramref name="from"/> requests.</summary>
    protected static string[] Inventory(int from)
    {
        return GameSparks.Core.GSBackend.Sent.Skip(from).Where(r => r.EventKey == "REQUEST_INVENTORY_ITEM").Select(r => (string)r.Attributes["TYPE"]).ToArray();
    }

    protected static void Tap(string path, int frames = 5)
    {
        GameObject.Find(path).GetComponent<Button>().OnPointerClick(null);
        Host.RunFrames(frames);
    }
}
