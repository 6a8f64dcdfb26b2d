using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level on the campaign map: shows its stars and lock, and opens the pre-level menu for its
/// level when clicked. MainMapStars numbers the buttons by their order.
/// </summary>
public class LevelButton : MonoBehaviour
{
    public int id;

    public Button button;
    public GameObject lockObj;
    public Image[] stars;
    public Sprite emptyStarSprite;
    public Sprite filledStarSprite;

    LevelData levelData;

    void Awake()
    {
        button.onClick.AddListener(OpenLevel);
    }

    /// <summary>
    /// A level whose required levels are not all beaten is locked and cannot be clicked.
    /// </summary>
    public void SetButton(LevelData data, CampaignData campaignData)
    {
        levelData = data;

        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].sprite = data.star[i] ? filledStarSprite : emptyStarSprite;
        }

        bool locked = data.isLocked(campaignData);
        lockObj.SetActive(locked);
        button.interactable = !locked;
    }

    void OpenLevel()
    {
        PreLevelMenu preLevelMenu = GetComponentInParent<MapScreen>().preLevelMenu;
        preLevelMenu.gameObject.SetActive(true);
        preLevelMenu.SetLevel(levelData);
        preLevelMenu.SetStars(levelData);
    }
}
