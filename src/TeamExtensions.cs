using ExitGames.Client.Photon;

/// <summary>
/// The team of a player, kept in its "Team" custom property (the key CharModel and the modes
/// read), so every client sees it.
/// </summary>
public static class TeamExtensions
{
    /// <summary>
    /// The player's team; 0 (no team) until one is set.
    /// </summary>
    public static int GetTeam(this PhotonPlayer player)
    {
        if (player.CustomProperties.ContainsKey("Team"))
        {
            return (int)player.CustomProperties["Team"];
        }
        return 0;
    }

    public static void SetTeam(this PhotonPlayer player, int team)
    {
        Hashtable properties = new Hashtable();
        properties["Team"] = team;
        player.SetCustomProperties(properties);
    }
}
