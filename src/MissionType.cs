/// <summary>
/// Which of a level's missions an objective counts for.
/// </summary>
public enum MissionType
{
    MAIN,
    SECONDARY1,
    SECONDARY2
}
