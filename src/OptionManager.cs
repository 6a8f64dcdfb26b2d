/*
 * Opens the platform leaderboard screen through Unity's Social API when a button calls it.
 */
using UnityEngine;

public class OptionManager : MonoBehaviour
{
    public void ButtomRankingGoogle()
    {
        Social.ShowLeaderboardUI();
    }
}
