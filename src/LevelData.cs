/*
 * Serializable record of one campaign level, filled by CampaignData.GetLevelData with saved stars,
 * difficulty powers and unlock requirements.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;


//CLASS FOR LEVEL DATA. LOADED VIA CAMPAIGN DATA CLASS
[System.Serializable]
public class LevelData {

    public int id;
    public int difficultyBeaten;
    public string campaignID;
    public string campaignPrefix;
    public string levelName;

    public bool[] star;
    public int dayPower;
    public int[] dayRewards;

    public int nightPower;
    public int[] nightRewards;

    public int nightmarePower;
    public int[] nightmareReward;

    public int[] requirement;

    /// <summary>
    /// A level is locked if any required level index is not beaten. Each check rebuilds that
    /// level's data through the campaign, and no requirements means unlocked.
    /// </summary>
    public bool isLocked(CampaignData campaignData)
    {
        bool isLocked = false;
        if(requirement != null)
        {
            for (int i = 0; i < requirement.Length; i++)
            {
                if (!campaignData.GetLevelData(requirement[i]).isBeaten())
                {
                    isLocked = true;
                }
            }
        }           

        return isLocked;
    }

    public bool isBeaten()
    {
        // Beaten means the first star is earned; star must hold at least one entry.
        return star[0];
    }
}
