/*
 * Deactivates the assigned object as soon as this component wakes.
 */
using UnityEngine;

public class RemoveOnAndroid : MonoBehaviour
{
    public GameObject obj;
    private void Awake()
    {
           obj.SetActive(false);
    }
}
