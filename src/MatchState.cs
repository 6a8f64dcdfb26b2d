/// <summary>
/// Match phases; sent over the network as int.
/// </summary>
public enum MatchState
{
    WAITING,
    STARTED,
    ENDED
}
