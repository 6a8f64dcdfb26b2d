using UnityEngine;

/// <summary>
/// Reward flags of the three daily mission cards; 2 shows a card's reward object
/// (DailyMissions.UpdateCards). New missions start with every flag cleared.
/// </summary>
public class DailyMissionData : MonoBehaviour
{
    public int reward1;
    public int reward2;
    public int reward3;

    public void ResetReward()
    {
        reward1 = 0;
        reward2 = 0;
        reward3 = 0;
    }
}
