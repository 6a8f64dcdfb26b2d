/// <summary>
/// What makes a MissionObjective tick: its death, the player touching it, or its being enabled.
/// </summary>
public enum MissionObjectiveType
{
    KILLS,
    PLAYER_COLLISION,
    ENABLED
}
