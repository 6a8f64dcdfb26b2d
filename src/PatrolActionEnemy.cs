/*
 * Moves the agent between waypoints chosen at random from wayPointList. On each arrival it picks
 * the next one and, unless stayInPatrol is set, rolls idleOrPatrol for GoToIdle. It also restarts
 * the state timer each time idleSoundTime elapses.
 */
using UnityEngine;

public class PatrolActionEnemy : EnemyAction
{
    public bool stayInPatrol;

    public PatrolActionEnemy() { }

    public override void Act(StateControlEnemy controller)
    {
        Patrol(controller);
    }

    private void Patrol(StateControlEnemy controller)
    {
        if (controller.agent.enabled == true)
        {
            // A null waypoint slot is swapped for a new random index, and the agent keeps its
            // previous destination until the next call.
            if (controller.wayPointList[controller.nextWayPoint] != null)
            {
                controller.agent.destination = controller.wayPointList[controller.nextWayPoint].position;
            }
            else
            {
                controller.nextWayPoint = Random.Range(0, controller.wayPointList.Count);
            }
            // The extra unit of slack counts the enemy as arrived slightly before the agent's own
            // stopping distance.
            if (controller.agent.remainingDistance <= controller.agent.stoppingDistance + 1)
            {
                if (!controller.agent.pathPending)
                {
                    controller.nextWayPoint = Random.Range(0, controller.wayPointList.Count);
                    if (!stayInPatrol)
                    {
                        if (controller.wayPointList.Count > 1)
                        {
                            // Range(0, 10) yields 0 to 9, so with several waypoints each arrival
                            // has a one-in-ten chance of producing 1, the value GoToIdle checks.
                            controller.idleOrPatrol = Random.Range(0, 10);
                        }
                        else
                        {
                            controller.idleOrPatrol = 1;
                        }
                    }
                }
            }
        }

        if (controller.CheckifCountDownElapsed(controller.enemyStats.idleSoundTime))
        {
            controller.stateTimeElapsed = 0.0f;

        }

    }
}
