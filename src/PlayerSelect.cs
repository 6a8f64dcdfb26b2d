/*
 * Shows or hides the selection marker object on request.
 */
using UnityEngine;

public class PlayerSelect : MonoBehaviour
{
    public GameObject selectObj;

    public void EnableSelect(bool toActivate)
    {
        selectObj.gameObject.SetActive(toActivate);
    }
}
