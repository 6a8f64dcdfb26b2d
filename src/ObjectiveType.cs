/// <summary>
/// A mission's objective, spelt as the mission "type" strings of the level data.
/// </summary>
public enum ObjectiveType
{
    KILL_ALL,
    KILL_BOSS,
    WALK_METERS,
    SURVIVE_TIME,
    FINISH_TIME,
    RESCUE_SURVIVOR,
    DESTROY_OBJ,
    COLLECT_OBJ
}
