/*
 * Shows one campaign's name and its earned-over-total star count once its CampaignData reports
 * loaded. It also adds the earned stars to a running total kept on the scene's MainMenuControl.
 * Awake attaches the load handler and finds MainMenuControl, and DataLoaded needs both. A click
 * asks the owning CampaignMenu to open the campaign map and hides four main-menu objects.
 */
using GameSparks.Core;
using UnityEngine;
using UnityEngine.UI;

public class CampaignButton : MonoBehaviour
{
	public CampaignData data;
	public MapScreen mapScreen;
	public Text campaignNumber;
    public Text campaignName;
	public Text stars;
    public CampaignMenu campaignMenu;

    private MainMenuControl mainMenuControl;

    /// <summary>
    /// Loads the Loading scene when GameSparks is not authenticated. The campaign this button shows
    /// is set up by CampaignMenu.
    /// </summary>
    private void Start()
    {
        if (!GS.Authenticated)
        {
            Application.LoadLevel("Loading");
        }
    }

    /// <summary>
    /// Subscribing in Awake puts the handler in place before CampaignMenu calls data.SetupCampaign.
    /// </summary>
    void Awake()
    {
		data.onDataLoaded += DataLoaded;

        mainMenuControl = (MainMenuControl)FindObjectOfType(typeof(MainMenuControl));
	}

    private void DataLoaded()
    {
        Debug.Log("Campaign Button Setup");

        // totalStar counts every star slot of every level, and campaignStars counts only the slots
        // set to true. For example, 3 levels with 3 slots each and 5 set slots give the label
        // "5/9".
        int totalStar = 0;
        int campaignStars = 0;

        if (campaignName != null)
        {
            campaignName.text = data.campaignName;
        }

		for (int i = 0; i < data.levelCount; ++i) 
		{
			for (int j = 0; j < data.GetLevelData (i).star.Length; j++) 
			{
				if (data.GetLevelData (i).star [j])
					campaignStars++;
				totalStar++;
			}
		}

        // This adds rather than sets, so each time DataLoaded runs, this campaign's earned stars
        // are added to the shared total again.
        mainMenuControl.totalStarts += campaignStars;

        if (stars != null)
        {
            stars.text = campaignStars.ToString() + "/" + totalStar.ToString();
        }
    }

    /// <summary>
    /// campaignMenu must be assigned before this is clicked. CampaignMenu sets it on every button
    /// it spawns.
    /// </summary>
    public void OnClick()
	{
		campaignMenu.OpenMap(data);
        mainMenuControl.historyHud.SetActive(false);
        mainMenuControl.buttonSinIn.SetActive(false);
        mainMenuControl.buttonAchievements.SetActive(false);
        mainMenuControl.buttonRanking.SetActive(false);
    }

	/// <summary>
	/// Activates the map screen held by this button and passes it the given campaign's map resource
	/// and data.
	/// </summary>
	public void OpenMap(CampaignData data)
	{
		mapScreen.gameObject.SetActive(true);
		mapScreen.ShowMap(data.mapResource, data);
	}
}
