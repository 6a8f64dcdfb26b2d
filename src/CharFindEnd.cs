/*
 * Shows an arrow pointing at the mission's completion point, only in walk-distance missions. It
 * hides the arrow when there is no MissionsManager or the mission is another type.
 */
using UnityEngine;

public class CharFindEnd : MonoBehaviour
{
    public MissionsManager missionsManager;
    public GameObject findEndObj;
    public bool findEnd;

    private void Start()
    {
        if (FindObjectOfType<MissionsManager>())
        {
            missionsManager = FindObjectOfType<MissionsManager>();
        }
        else
        {
            findEndObj.SetActive(false);
        }

        if (missionsManager != null)
        {
            if (missionsManager.mainMissionType == ObjectiveType.WALK_METERS)
            {
                findEndObj.SetActive(true);
                findEnd = true;
            }
            else
            {
                findEndObj.SetActive(false);
            }
        }
    }

    private void Update()
    {
        // Turns the arrow every frame once the mission has started, following the character.
        if (findEnd && missionsManager.startMission)
        {
            LocalizeEndLevel();
        }
    }

    void LocalizeEndLevel()
    {
        Vector3 exit = missionsManager.completePoint.position;

        // The 90 degree tilt lays the arrow flat.
        findEndObj.transform.rotation = Quaternion.LookRotation(exit - transform.position);
        findEndObj.transform.Rotate(90, 0, 0);
    }
}
