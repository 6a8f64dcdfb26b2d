using UnityEngine;

/// <summary>
/// Marks a patrol point of the scene: bots (and enemies with no waypoints of their own) collect the
/// transforms of every WayPoints object.
/// </summary>
public class WayPoints : MonoBehaviour
{
}
