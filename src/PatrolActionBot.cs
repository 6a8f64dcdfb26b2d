/*
 * Moves a bot between random waypoints, switching between walking and waiting: onMove picks the
 * phase, stateTimeElapsed times the wait through CheckifCountDownElapsed, and a new nextWayPoint
 * is drawn on each arrival.
 */
using UnityEngine;
using Rewired;

/// <summary>
/// Walks to random waypoints; at each one the bot stops and pauses for currentDelay (from
/// minDelayAction to maxDelayAction) before it walks on.
/// </summary>
[CreateAssetMenu(menuName = "Bot/Actions/Patrol")]
public class PatrolActionBot : BotAction
{
    public override void Act(BotControl controller)
    {
        Patrol(controller);
    }

    private void Patrol(BotControl controller)
    {
        if (controller.onMove)
        {
            Vector3 wayPoint = controller.wayPointList[controller.nextWayPoint].position;
            // Arrival counts one unit beyond the agent's stoppingDistance, so an agent that halts
            // just short of the point still ends its walk.
            if (Vector3.Distance(wayPoint, controller.transform.position) > controller.charControler.agent.stoppingDistance + 1)
            {
                Walk(controller, wayPoint);
            }
            else
            {
                controller.onMove = false;
                // Resetting here makes the pause count from arrival.
                controller.stateTimeElapsed = 0f;
                controller.currentDelay = Random.Range(controller.minDelayAction, controller.maxDelayAction);
                // The integer Range excludes Count, so indices run from 0 to Count - 1, and the
                // same waypoint can be drawn again.
                controller.nextWayPoint = Random.Range(0, controller.wayPointList.Count);
                controller.charControler.OnMoveEnded(default(InputActionEventData));
            }
        }
        else if (controller.CheckifCountDownElapsed(controller.currentDelay))
        {
            controller.onMove = true;
        }
    }
}
