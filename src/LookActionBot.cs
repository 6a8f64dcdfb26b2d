using UnityEngine;

/// <summary>
/// Spots a character of another team within lookRange of the eye, and reacts to it as to a shot
/// (ShootDetect). Allies and the dead (whose colliders are off) are passed over.
/// </summary>
[CreateAssetMenu(menuName = "Bot/Actions/Look")]
public class LookActionBot : BotAction
{
    public float lookRange;
    public LayerMask mask;

    public override void Act(BotControl controller)
    {
        Look(controller);
    }

    private void Look(BotControl controller)
    {
        // One reaction per sighting; ResetAllSelect clears enemyDetect.
        if (controller.enemyDetect)
            return;

        foreach (Collider player in Physics.OverlapSphere(controller.eyeRef.position, lookRange, mask))
        {
            CharModel model = player.GetComponent<CharModel>();
            if (model != null && model.team != controller.charModel.team)
            {
                controller.enemyDetect = true;
                controller.targetEnemy = player.transform;
                controller.targetModel = model;
                controller.ShootDetect(model, player.transform);
                return;
            }
        }
    }
}
