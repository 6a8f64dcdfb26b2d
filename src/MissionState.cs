/// <summary>
/// State of a mission in the current level: NONE when the level's mode does not play it.
/// </summary>
public enum MissionState
{
    NONE,
    RUNNING,
    COMPLETED,
    FAILED
}
