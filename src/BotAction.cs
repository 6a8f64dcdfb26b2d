using UnityEngine;
using Rewired;

/// <summary>
/// A state action asset; Act is run for the bot's current state.
/// </summary>
public abstract class BotAction : ScriptableObject
{
    public abstract void Act(BotControl controller);

    /// <summary>
    /// Moves the bot toward the point as the stick moves the hero: valueX and valueY are the stick,
    /// turned back by the 45 degrees OnMoveReceived adds for the camera.
    /// </summary>
    protected void Walk(BotControl controller, Vector3 point)
    {
        Vector3 way = point - controller.transform.position;
        Vector3 stick = Quaternion.Euler(0f, -45f, 0f) * new Vector3(way.x, 0f, way.z).normalized;
        controller.charControler.valueX = stick.x;
        controller.charControler.valueY = stick.z;
        controller.charControler.OnMoveReceived(default(InputActionEventData));
    }
}
