using UnityEngine;

/// <summary>
/// A bot state asset: its actions run every frame while the bot is in it. Shared by every bot, so
/// per-bot data lives on BotControl; nameState is the key the state travels under in
/// RPCTransitionToState, and must be unique.
/// </summary>
[CreateAssetMenu(menuName = "Bot/State")]
public class BotStates : ScriptableObject
{
    public string nameState;
    public BotAction[] actions;

    public void UpdateState(BotControl controller)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            actions[i].Act(controller);
        }
    }
}
