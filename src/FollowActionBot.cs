using UnityEngine;

/// <summary>
/// Walks toward the targeted enemy until it is within followRange, then shoots again; the shot
/// state also ends a lost target.
/// </summary>
[CreateAssetMenu(menuName = "Bot/Actions/Follow")]
public class FollowActionBot : BotAction
{
    public float followRange;

    public override void Act(BotControl controller)
    {
        Follow(controller);
    }

    private void Follow(BotControl controller)
    {
        Transform target = controller.charModel.targetedEnemy;
        if (target == null || Vector3.Distance(target.position, controller.transform.position) <= followRange)
        {
            controller.TransitionToState(controller.states[1]);
        }
        else
        {
            Walk(controller, target.position);
        }
    }
}
