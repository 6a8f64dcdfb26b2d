/*
 * Destroys the assigned icon object and then this component, only if one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemoveIcon : MonoBehaviour
{
    public GameObject destroyICON;

    public void RemoveObj()
    {
        if (destroyICON != null)
        {
            Destroy(destroyICON);
            Destroy(this);
        }
    }
}
