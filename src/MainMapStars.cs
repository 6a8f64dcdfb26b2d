/*
 * Numbers the LevelButtons under buttonParent in hierarchy order during Awake, then passes saved
 * level data to the button whose id matches.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static DataModels;

public class MainMapStars : MonoBehaviour
{

    public LevelButton[] buttons;
    public GameObject buttonParent;
    // Use this for initialization
    void Awake()
    {
        buttons = buttonParent.GetComponentsInChildren<LevelButton>();

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].id = i;
        }
    }

    public void SetSavedButton(LevelData data, CampaignData campaignData)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // Data with id 3 reaches the fourth button found; ids outside the range match no
            // button.
            if (buttons[i].id == data.id)
            {
                buttons[i].SetButton(data, campaignData);
            }
        }

    }
}
