/// <summary>
/// Kinds of reward pickup flown to the HUD: each adds to its GameOverUI total (gold, gem, gas).
/// </summary>
public enum Reward
{
    GOLD,
    GEM,
    ENERGY
}
