/*
 * Counts progress for the three active daily missions. Start reads the slot values saved under
 * "Mission1" to "Mission3" and uses each directly as an index into missionNames. It then loads
 * each slot's tick count, which is stored under that mission's name. SaveTick and SaveFinishLevel
 * add one to any slot whose mission name equals particular entries of missionNames and save it
 * straight back. DailyMissions reads the same name-keyed counts for its progress bars.
 */
using UnityEngine;

public class DailyMissionManager : MonoBehaviour
{
    public int mission1;
    public int mission2;
    public int mission3;

    [HideInInspector]
    public int tick1;
    [HideInInspector]
    public int tick2;
    [HideInInspector]
    public int tick3;

    public string[] missionNames;

    private void Start()
    {
        mission1 = PlayerPrefs.GetInt("Mission1",0);
        mission2 = PlayerPrefs.GetInt("Mission2",0);
        mission3 = PlayerPrefs.GetInt("Mission3",0);

        // missionNames must have more entries than the largest stored slot value. An unsaved slot
        // reads 0 and uses missionNames[0]'s key.
        tick1 = PlayerPrefs.GetInt(missionNames[mission1],0);
        tick2 = PlayerPrefs.GetInt(missionNames[mission2],0);
        tick3 = PlayerPrefs.GetInt(missionNames[mission3],0);
    }

    void SaveTick1()
    {
        // The match is on string equality with entries 3, 4 or 5, so any entry sharing one of
        // those names also counts.
        if (missionNames[mission1] == missionNames[3] || missionNames[mission1] == missionNames[4] || missionNames[mission1] == missionNames[5])
        {
            tick1++;
            PlayerPrefs.SetInt(missionNames[mission1], tick1);
        }
    }

    void SaveTick2()
    {
        if (missionNames[mission2] == missionNames[3] || missionNames[mission2] == missionNames[4] || missionNames[mission2] == missionNames[5])
        {
            tick2++;
            PlayerPrefs.SetInt(missionNames[mission2], tick2);
        }
    }

    void SaveTick3()
    {
        if (missionNames[mission3] == missionNames[3] || missionNames[mission3] == missionNames[4] || missionNames[mission3] == missionNames[5])
        {
            tick3++;
            PlayerPrefs.SetInt(missionNames[mission3], tick3);
        }
    }

    /// <summary>
    /// Each slot is checked on its own. If two slots hold the same mission, both counters rise and
    /// write one key, so the last write wins: two slots at 2 each store 3, not 4.
    /// </summary>
    public void SaveTick()
    {
        SaveTick1();
        SaveTick2();
        SaveTick3();
    }

    /// <summary>
    /// Counts a finished level for every slot whose mission name equals entry 1.
    /// </summary>
    public void SaveFinishLevel()
    {
        if (missionNames[mission1] == missionNames[1])
        {
            tick1++;
            PlayerPrefs.SetInt(missionNames[mission1], tick1);
        }

        if (missionNames[mission2] == missionNames[1])
        {
            tick2++;
            PlayerPrefs.SetInt(missionNames[mission2], tick2);
        }

        if (missionNames[mission3] == missionNames[1])
        {
            tick3++;
            PlayerPrefs.SetInt(missionNames[mission3], tick3);
        }
    }
}
