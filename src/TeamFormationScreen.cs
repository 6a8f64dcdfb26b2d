/*
 * Fills the pre-match team formation screen. SetFormationScreen writes each team's player names
 * and hero icons. It hides slot rows beyond half of maxPlayers on both sides. It tints slot
 * backgrounds in the team colour at 0.3 alpha when the slot is free and full alpha when taken. It
 * then sets the mode and feedback texts and plays an optional join sound. SetSoloFormationScreen
 * does the same for one team without hiding rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamFormationScreen : MonoBehaviour {

    public Text[] playersNameT1;
    public Text[] playersNameT2;
    public IconChanger[] heroesT1;
    public IconChanger[] heroesT2;
    public Text modeName;
    public Text feedbackText;
    public AudioClip playerEnter;

    public Color T1Color;
    public Color T2Color;	

    public void SetFormationScreen(string[] playersT1, string[] playersT2, string _modeName, string _feedbackText, int maxPlayers, string[] playersT1Hero, string[] playersT2Hero, bool[] t1FreeSlots, bool[] t2FreeSlots)
    {
        // Input arrays index the UI arrays directly, so playersT1, playersT1Hero and t1FreeSlots
        // must be no longer than playersNameT1 and heroesT1.
        for (int i = 0; i < playersT1.Length; i++)
        {
            playersNameT1[i].text = playersT1[i];
            if (t1FreeSlots[i])
            {
                playersNameT1[i].gameObject.GetComponentInParent<Image>().color = new Color(T1Color.r, T1Color.g, T1Color.b, 0.3f);
            } else
            {
                playersNameT1[i].gameObject.GetComponentInParent<Image>().color = T1Color;
            }

            heroesT1[i].SetIcon(playersT1Hero[i]);
        }
        for (int i = 0; i < playersT2.Length; i++)
        {
            playersNameT2[i].text = playersT2[i];
            heroesT2[i].SetIcon(playersT2Hero[i]);
        }

        // Rows from maxPlayers/2 upward are disabled on both teams. For example, maxPlayers 6
        // leaves rows 0 to 2, and integer division makes 5 leave rows 0 and 1. The row is the
        // grandparent of the name text, and playersNameT2 must be at least as long as
        // playersNameT1.
        for (int i = maxPlayers / 2; i < playersNameT1.Length; i++)
        {
            playersNameT1[i].transform.parent.transform.parent.gameObject.SetActive(false);
            playersNameT2[i].transform.parent.transform.parent.gameObject.SetActive(false);

            Debug.Log("t1FreeSlots lenght " + t1FreeSlots.Length + " " + playersNameT1.Length);

        }

        // Tinting is reapplied for every entry of t1FreeSlots, including rows beyond playersT1.
        // The background is the nearest Image found from the name text upward.
        for (int i = 0; i < t1FreeSlots.Length; i++)
        {
            if (t1FreeSlots[i])
            {
                playersNameT1[i].gameObject.GetComponentInParent<Image>().color = new Color(T1Color.r, T1Color.g, T1Color.b, 0.3f);
            }
            else
            {
                playersNameT1[i].gameObject.GetComponentInParent<Image>().color = T1Color;
            }
        }

        // Team 2 is tinted only here, from t2FreeSlots, with the same 0.3 alpha rule.
        for (int i = 0; i < t2FreeSlots.Length; i++)
        {
            if (t2FreeSlots[i])
            {
                playersNameT2[i].gameObject.GetComponentInParent<Image>().color = new Color(T2Color.r, T2Color.g, T2Color.b, 0.3f);
            }
            else
            {
                playersNameT2[i].gameObject.GetComponentInParent<Image>().color = T2Color;
            }
        }

        modeName.text = _modeName;
        feedbackText.text = _feedbackText;

        if (playerEnter != null)
            AudioManager.PlaySFX(playerEnter, 1.0f);
    }

    public void SetSoloFormationScreen(string[] playersT1, string _modeName, string _feedbackText, string[] playersT1Hero, bool[] t1FreeSlots)
    {
        for (int i = 0; i < playersT1.Length; i++)
        {
            playersNameT1[i].text = playersT1[i];
            heroesT1[i].SetIcon(playersT1Hero[i]);
        }

        // Solo mode hides no rows; t1FreeSlots alone decides which backgrounds are dimmed.
        for (int i = 0; i < t1FreeSlots.Length; i++)
        {
            if (t1FreeSlots[i])
            {
                playersNameT1[i].gameObject.GetComponentInParent<Image>().color = new Color(T1Color.r, T1Color.g, T1Color.b, 0.3f);
            }
            else
            {
                playersNameT1[i].gameObject.GetComponentInParent<Image>().color = T1Color;
            }
        }


        modeName.text = _modeName;
        feedbackText.text = _feedbackText;

        if (playerEnter != null)
            AudioManager.PlaySFX(playerEnter, 1.0f);
    }

    public void CloseScreen()
    {
        gameObject.SetActive(false);
    }

}
