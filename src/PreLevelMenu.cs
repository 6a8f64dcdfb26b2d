/*
 * Fills the pre-level menu for a chosen level: stores it as the level to start, shows the earned
 * stars, unlocks the night button and prints the best time-trial record.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreLevelMenu : MonoBehaviour
{
    public Image[] stars;
    public Sprite emptyStarSprite;
    public Sprite filledStarSprite;

    public Button buttonNight;
    public Text textRecord;

    public void SetLevel(LevelData level)
    {
        Singleton<PlayerData>.Instance.levelToStart = level;
    }

    public void SetStars(LevelData level)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            // Expects level.star to have at least as many entries as there are star images.
            if (level.star[i] == true)
                stars[i].sprite = filledStarSprite;
            else
                stars[i].sprite = emptyStarSprite;
        }

        // The night button becomes interactable only when the first three stars have all been
        // earned.
        if (level.star[0] == true && level.star[1] == true && level.star[2] == true)
        {
            buttonNight.interactable = true;
        }
        else
        {
            buttonNight.interactable = false;
        }

        float record = PlayerPrefs.GetFloat("bestTimeTrial" + level.id, 0f);
        UpdateTextRecord(record);
    }

    void UpdateTextRecord(float record)
    {
        // Example: 125.7 s gives 2 minutes and 5 seconds, shown as 2:05; a missing record defaults
        // to 0 and shows 0:00.
        int minutes = Mathf.FloorToInt(record / 60);
        int seconds = Mathf.FloorToInt(record - minutes * 60);
        textRecord.text = string.Format("{0:0}:{1:00}", minutes, seconds);
    }

}
