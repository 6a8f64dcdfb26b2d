/*
 * Holds match-wide static state: the current MatchState, game time, the local CharModel and a
 * PhotonPlayer-to-CharModel map, plus events that other components subscribe to. ChangeState
 * raises OnMatchStarted or OnMatchEnded only on entering that state. Reset clears the events and
 * returns to WAITING.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MatchFSM
{
    public static Action OnMatchStarted;
    public static Action OnMatchEnded;
    
    public static MatchState state;
    public static int gameTime;
    public static Action<int> onGameTimeCount;
    public static CharModel localPlayer;
    public static Dictionary<PhotonPlayer, CharModel> players;
    
    public static void ChangeState(MatchState newState)
    {
        switch (newState)
        {
            case MatchState.ENDED:
                // Handlers run before state is assigned, so during OnMatchEnded or OnMatchStarted
                // the state still holds the previous value.
                if (OnMatchEnded != null && state != MatchState.ENDED)
                {
                    OnMatchEnded();
                }
                break;
            case MatchState.STARTED:
                if ( OnMatchStarted != null && state != MatchState.STARTED)
                {
                    OnMatchStarted();
                }
                break;
            case MatchState.WAITING:
                break;
        }

        state = newState;
    }

    /// <summary>
    /// Leaves gameTime, localPlayer and players untouched.
    /// </summary>
    public static void Reset()
    {
        onGameTimeCount = null;
        state = MatchState.WAITING;
        OnMatchStarted = null;
        OnMatchEnded = null;
    }

    public static void SetGameTime(int value)
    {
        gameTime = value;
        if(onGameTimeCount != null)
        {
            onGameTimeCount(gameTime);
        }
    }

    /// <summary>
    /// Rebuilds the map on each call, pairing every Photon player with the first CharModel whose
    /// photonPlayer has the same ID. Models without a photonPlayer are skipped, and players with no
    /// match get no entry.
    /// </summary>
    public static void SetupMultiplayerPlayer()
    {
        players = new Dictionary<PhotonPlayer, CharModel>();
        var characterModels = GameObject.FindObjectsOfType<CharModel>();

        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            for (int j = 0; j < characterModels.Length; j++)
            {
                if(characterModels[j].photonPlayer != null)
                {
                    if (characterModels[j].photonPlayer.ID == PhotonNetwork.playerList[i].ID)
                    {
                        if (!players.ContainsKey(PhotonNetwork.playerList[i]))
                        {
                            players.Add(PhotonNetwork.playerList[i], characterModels[j]);
                        }
                    }    
                }
            }
        }
    }
}
