using UnityEngine;

/// <summary>
/// On the camera: whatever on obstacleMask stands between the camera and the followed hero is
/// drawn with seeThroughMaterial, and gets its own material back once it no longer hides the hero.
/// </summary>
public class ClearSight : MonoBehaviour
{
    public LayerMask obstacleMask;
    public Material seeThroughMaterial;

    private SmoothFollow smoothFollow;
    private Renderer hiddenRenderer;
    private Material hiddenMaterial;

    void Awake()
    {
        smoothFollow = GetComponent<SmoothFollow>();
    }

    void LateUpdate()
    {
        Renderer blocker = null;

        if (smoothFollow.target != null)
        {
            Vector3 direction = smoothFollow.target.position - transform.position;
            RaycastHit hit;
            if (Physics.Raycast(transform.position, direction, out hit, direction.magnitude, obstacleMask))
            {
                blocker = hit.collider.GetComponent<Renderer>();
            }
        }

        if (blocker != hiddenRenderer)
        {
            Restore();
            if (blocker != null)
            {
                hiddenRenderer = blocker;
                hiddenMaterial = blocker.material;
                blocker.material = seeThroughMaterial;
            }
        }
    }

    void OnDisable()
    {
        Restore();
    }

    void Restore()
    {
        if (hiddenRenderer != null)
        {
            hiddenRenderer.material = hiddenMaterial;
        }
        hiddenRenderer = null;
        hiddenMaterial = null;
    }
}
