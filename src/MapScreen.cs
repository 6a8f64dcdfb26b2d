using UnityEngine;

/// <summary>
/// Campaign map: shows the map prefab named by the campaign and sets each of its level buttons
/// from the campaign's level data.
/// </summary>
public class MapScreen : MonoBehaviour
{
    public Transform mapParent;
    // Opened by the map's level buttons.
    public PreLevelMenu preLevelMenu;

    GameObject currentMap;

    /// <summary>
    /// Replaces the map shown before; the map prefab holds a MainMapStars over its level buttons.
    /// </summary>
    public void ShowMap(string mapResource, CampaignData campaignData)
    {
        if (currentMap != null)
        {
            Destroy(currentMap);
        }

        currentMap = Instantiate(Resources.Load<GameObject>(mapResource), mapParent);

        MainMapStars mapStars = currentMap.GetComponentInChildren<MainMapStars>();
        for (int i = 0; i < campaignData.levelCount; i++)
        {
            mapStars.SetSavedButton(campaignData.GetLevelData(i), campaignData);
        }
    }
}
