using UnityEngine;

/// <summary>
/// A state action asset; Act is run for the bot's current state.
/// </summary>
public abstract class BotAction : ScriptableObject
{
    public abstract void Act(BotControl controller);
}
