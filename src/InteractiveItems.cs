using UnityEngine;

/// <summary>
/// Marks a prop the hero can hit and target (a destructible or interactive item). CharDetect and
/// CharPhysics only look for the component; it carries no state of its own.
/// </summary>
public class InteractiveItems : MonoBehaviour
{
}
