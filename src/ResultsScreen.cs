/*
 * End-of-match results screen: it fills the team rows with names, hero icons and kills, and shows
 * winner, loser or draw labels based on the local player's team. It then leads to the reward panel
 * and, after an optional interstitial ad, to the Loading scene. The row arrays and the incoming
 * player, hero and kill arrays are parallel by index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Heyzap;

public class ResultsScreen : MonoBehaviour
{
    public Text[] playersNameT1;
    public Text[] playersNameT2;
    public IconChanger[] heroesT1;
    public IconChanger[] heroesT2;
    public Text modeName;
    public Text[] killTextT1;
    public Text[] killTextT2;
    public GameObject[] winnerLabel;
    public GameObject[] loserLabel;
    public GameObject drawLabel;
    public GameObject panel;

    public GameObject rewardPanel;

    public void SetResultsFormationScreen(string[] playersT1, string[] playersT2, string _modeName, int maxPlayers, string[] playersT1Hero, string[] playersT2Hero, int[] killsT1, int[] killsT2, int winnerTeamID)
    {
        panel.SetActive(true);

        // The incoming arrays must be no longer than the row arrays; the hero and kill arrays are
        // read at the same index as the names.
        for (int i = 0; i < playersT1.Length; i++)
        {
            playersNameT1[i].text = playersT1[i];
            heroesT1[i].SetIcon(playersT1Hero[i]);
            killTextT1[i].text = killsT1[i].ToString();
        }
        for (int i = 0; i < playersT2.Length; i++)
        {
            playersNameT2[i].text = playersT2[i];
            heroesT2[i].SetIcon(playersT2Hero[i]);

            killTextT2[i].text = killsT2[i].ToString();
        }
        // Rows from half of maxPlayers onward are hidden in both teams by deactivating the parent
        // of each name text; e.g. maxPlayers 4 hides rows 2 and up.
        for (int i = maxPlayers / 2; i < playersNameT1.Length; i++)
        {
            Debug.Log("DISABLING BUTTON" + i);

            playersNameT1[i].transform.parent.gameObject.SetActive(false);
            playersNameT2[i].transform.parent.gameObject.SetActive(false);
        }

        modeName.text = _modeName;

        // Index 1 holds the labels shown when the local player's team won, index 0 those shown
        // when it lost.
        if (winnerTeamID == PhotonNetwork.player.GetTeam())
        {
            drawLabel.SetActive(false);
            winnerLabel[0].SetActive(false);
            winnerLabel[1].SetActive(true);
            loserLabel[0].SetActive(true);
            loserLabel[1].SetActive(false);
        }
        else
        {
            drawLabel.SetActive(false);
            winnerLabel[0].SetActive(true);
            winnerLabel[1].SetActive(false);
            loserLabel[0].SetActive(false);
            loserLabel[1].SetActive(true);
        }

        // A winner id of 0 is a draw: it overrides the choice above, hides all four labels and
        // shows only the draw label.
        if (winnerTeamID == 0)
        {
            drawLabel.SetActive(true);
            winnerLabel[0].SetActive(false);
            loserLabel[1].SetActive(false);

            winnerLabel[1].SetActive(false);
            loserLabel[0].SetActive(false);
        }
    }

    public void SetSoloFormationScreen(string[] playersT1, string _modeName, string _feedbackText)
    {
        for (int i = 0; i < playersT1.Length; i++)
        {
            playersNameT1[i].text = playersT1[i];
        }
        modeName.text = _modeName;
    }

    public void CloseScreen()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Swaps the results panel for the reward panel.
    /// </summary>
    public void CloseMatch()
    {
        rewardPanel.SetActive(true);
        panel.SetActive(false);
    }

    public void ShowAd()
    {
        // No ad is tried in the editor. Every path ends in OnViewedAd, either directly or as the
        // ad's completion callback, and OnViewedAd loads the Loading scene.
        if (Application.platform != RuntimePlatform.OSXEditor
            && Application.platform != RuntimePlatform.WindowsEditor)
        {
            if (HZInterstitialAd.IsAvailable())
            {
                AdsManager.ShowInterstitial(OnViewedAd);
            }
            else
            {
                OnViewedAd();
            }
        }
        else
        {
            OnViewedAd();
        }
        
    }

    private void OnViewedAd()
    {
        SceneManager.LoadScene("Loading");
    }
}
