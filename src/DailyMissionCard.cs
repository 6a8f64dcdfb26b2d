using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One card of the daily missions panel: holds its texts, bar and overlays, and has DailyMissions
/// fill them with the mission of its slot.
/// </summary>
public class DailyMissionCard : MonoBehaviour
{
    public DailyMissions dailyMissions;
    public int cardNumber;

    public Text titleText;
    public Text missionText;
    public Text infoText;
    public Text reward1Text;
    public Text reward2Text;
    public Text tickText;
    public Image progressBar;
    public GameObject fade;
    public GameObject reward;

    public void SetUpCard()
    {
        dailyMissions.UpdateCards(cardNumber, titleText, missionText, infoText, reward1Text, reward2Text, tickText, progressBar, fade, reward);
    }
}
