using UnityEngine;

/// <summary>
/// The engine's part of the campaign levels: one layout serves every level scene.
/// </summary>
public static class Level
{
    /// <summary>The campaign level scenes, "&lt;prefix&gt;_&lt;id&gt;" of the backend's campaigns.</summary>
    public static readonly string[] Names = { "cid_mald_0", "cid_mald_1", "cid_mald_2", "cid_mald_3", "cid_port_0", "cid_port_1", "cid_port_2" };

    public static void Register()
    {
        Campaign.RegisterMaps();
    }
}
