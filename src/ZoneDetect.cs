using System;
using UnityEngine;

/// <summary>
/// Trigger relay: passes the colliders entering and leaving this object's trigger collider to
/// whoever listens (zones, turrets).
/// </summary>
public class ZoneDetect : MonoBehaviour
{
    public Action<Collider> onCollisionEnter;
    public Action<Collider> onCollisionExit;

    Collider zoneCollider;

    /// <summary>
    /// Turns the trigger collider on, so detection starts.
    /// </summary>
    public void StartCollider()
    {
        zoneCollider = GetComponent<Collider>();
        zoneCollider.enabled = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (onCollisionEnter != null)
            onCollisionEnter(other);
    }

    void OnTriggerExit(Collider other)
    {
        if (onCollisionExit != null)
            onCollisionExit(other);
    }
}
