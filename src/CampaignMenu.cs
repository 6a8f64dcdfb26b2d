/*
 * Builds the campaign selection screen. Awake puts the match state machine into WAITING. Start
 * checks the GameSparks login and then spawns one CampaignButton per entry in PlayerData's
 * campaign array, passing each its array index. Buttons call back into OpenMap, and the remaining
 * public methods switch scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CampaignMenu : MonoBehaviour
{
	public GridLayoutGroup grid;
	public GameObject campaignButton;

	public string MultiplayerLevel;

	public MapScreen mapScreen;

    void Awake()
    {
        MatchFSM.ChangeState(MatchState.WAITING);
    }

    void Start()
	{
        if (!GameSparks.Core.GS.Authenticated)
        {
            Application.LoadLevel("Loading");
        }

        PopulateCampaignGrid();
	}

	void PopulateCampaignGrid()
	{
		// Without campaign data the grid stays empty and only a warning is logged.
		if (Singleton<PlayerData>.Instance.campaignData == null) 
		{
			Debug.LogWarning ("Campaign data not loaded");
			return;
		}
		
        for(int i = 0; i < Singleton<PlayerData>.Instance.campaignData.Length; i++)
		{
			var buttonObject = Instantiate (campaignButton, grid.transform);
            // This wires the callback target before SetupCampaign, so the button can route clicks
            // back to this menu.
            buttonObject.GetComponent<CampaignButton> ().campaignMenu = this;
			buttonObject.GetComponent<CampaignData> ().SetupCampaign (i);
		}
	}

	void ClearCampaignGrid()
	{
		// Destroy takes effect at the end of the frame, so childCount stays the same while this
		// loop runs.
		for(int i = 0; i < grid.transform.childCount; i++)
		{
			Destroy (grid.transform.GetChild (i).gameObject);
		}
	}

	public void OpenMap(CampaignData data)
	{
		mapScreen.gameObject.SetActive(true);
		mapScreen.ShowMap(data.mapResource, data);
	}

	public void LoadMultiplayer()
	{
		SceneManager.LoadScene (MultiplayerLevel);
	}

    public void LoadLvlTest()
    {
        SceneManager.LoadScene("Level Unico");
    }
}
