using UnityEngine;

/// <summary>
/// Destroys its object timeDestroy seconds after Start.
/// </summary>
public class Delete : MonoBehaviour
{
    public float timeDestroy;
    void Start()
    {
        Destroy(gameObject,timeDestroy);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
