/*
 * A bot action asset whose Act does nothing when a state runs it.
 */
using UnityEngine;
using Rewired;

[CreateAssetMenu(menuName = "Bot/Actions/Default")]
public class DefaultAction : BotAction
{
    public override void Act(BotControl controller)
    {
    }
}
