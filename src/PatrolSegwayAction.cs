/*
 * Patrol step that drives the agent toward the current waypoint plus a random offset. Once the
 * agent is near, it picks a random next waypoint, which may be the same one.
 */
using UnityEngine;

public class PatrolSegwayAction : EnemyAction
{
    public override void Act(StateControlEnemy controller)
    {
        Patrol(controller);
    }

    private void Patrol(StateControlEnemy controller)
    {
        // The offset is a random value up to the distance to the waypoint, applied equally on x
        // and z. At 10 units away the target can shift by up to (10,0,10), and the offset is
        // re-rolled on every call.
        var randomDest = UnityEngine.Random.Range(0, Vector3.Distance(controller.transform.position, controller.wayPointList[controller.nextWayPoint].position));
        Vector3 randomDir = new Vector3(randomDest, 0, randomDest);

        controller.agent.destination = controller.wayPointList[controller.nextWayPoint].position + randomDir;


        if (controller.agent.remainingDistance <= controller.agent.stoppingDistance + 1 && !controller.agent.pathPending)
        {
            controller.nextWayPoint = UnityEngine.Random.Range(0, controller.wayPointList.Count);
        }
    }
}
