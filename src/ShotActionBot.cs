using UnityEngine;
using Rewired;

/// <summary>
/// Stands and fires at the targeted enemy as the hero fires; every shot counts toward BackToPatrol.
/// A target that runs out of shotRange is followed (chanceToFollow), a lost or dead one ends the
/// shots.
/// </summary>
[CreateAssetMenu(menuName = "Bot/Actions/Shot")]
public class ShotActionBot : BotAction
{
    public float shotRange;

    public override void Act(BotControl controller)
    {
        Shot(controller);
    }

    private void Shot(BotControl controller)
    {
        Transform target = controller.charModel.targetedEnemy;
        if (target != null)
        {
            controller.dist = Vector3.Distance(target.position, controller.transform.position);
        }

        if (target == null || target.GetComponent<Health>().hp <= 0 || controller.dist > shotRange && Random.Range(0, controller.chanceToFollow) >= 10)
        {
            // Past shotAmount, the call ends the shots at once.
            controller.currentShotAmount = controller.shotAmount;
            controller.BackToPatrol();
        }
        else if (controller.dist > shotRange)
        {
            controller.charControler.OnFireStopped(default(InputActionEventData));
            controller.TransitionToState(controller.states[2]);
        }
        else if (controller.charModel.photonView.isMine)
        {
            // Only the owner fires, as only the hero's own input fires it.
            controller.charControler.MoverNavMesh(controller.transform.position, 0f);
            controller.charControler.FireChar(default(InputActionEventData));
        }
    }
}
