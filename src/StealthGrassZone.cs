/*
 * When a character enters the zone and an enemy is already inside, stealth visuals are turned off
 * for everyone in the zone, on the entering team's clients.
 */
using UnityEngine;

public class StealthGrassZone : ZoneBuff
{



    public override void Start()
    {
        base.Start();
        onPlayerBuffed += CheckPlayersInGrass;
    }

    private void CheckPlayersInGrass(CharModel charModel)
    {
        if (charModel == null)
            return;

        for (int i = 0; i < playersInRange.Count; i++)
        {
            if (playersInRange[i] != null && playersInRange[i].CharControler != null)
            {
                if (playersInRange[i].CharControler.charModel.team != charModel.team)
                {
                    RevealPlayersToTeam(charModel.team);
                }
            }
        }
    }


    [PunRPC]
    private void RevealPlayersToTeam(int team)
    {
        // Only clients whose Team custom property matches drop the stealth visuals. IsStealth on
        // the models is left unchanged.
        if ((int)PhotonNetwork.player.CustomProperties["Team"] == team)
        {
            for (int i = 0; i < playersInRange.Count; i++)
            {
                playersInRange[i].CharView.SetStealth(false);
            }
        }
    }

}
