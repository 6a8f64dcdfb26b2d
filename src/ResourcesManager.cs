/*
 * Sends resource grants to the server and reads resource counts from a locally held array, which
 * this class never updates.
 */
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

[System.Serializable]
public class PlayerResources{
	public int id;
	public int amount;
}

public class ResourcesManager : Singleton<ResourcesManager>
{
    public PlayerResources[] playerResources;

    public void AddResource(int id, int amount)
    {
        // An id of zero is only logged; the grant is still sent.
        if(id == 0){
            Debug.LogError("RESOURCE TYPE CANT BE ZERO");
        }

        new LogEventRequest().SetEventKey("GIVE_CRAFT_RESOURCE").SetEventAttribute("ID", id).SetEventAttribute("AMOUNT", amount).Send((response) => {
            if (!response.HasErrors) {
                Debug.Log(amount + " " + id + " granted");
            }
            else {
                Debug.Log("Error saving " + id);
            }
        });
    }

    public int GetResourceValue(int id){

        // Returns the first entry with a matching id, or 0 when none matches.
        foreach(var p in playerResources){
            if(p.id == id){
                return p.amount;
            }
        }

        return 0;
    }
}
