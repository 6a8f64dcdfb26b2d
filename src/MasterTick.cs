/*
 * Detects a silent master client with a heartbeat. The master broadcasts RPCRefreshTick every
 * refreshRate seconds, and each client counts dcTick down from tickToDC, showing a popup when it
 * runs out. If the master stays silent for timeToDCMaster more seconds, the master role is handed
 * to the next player. That handover only takes effect on a client that is itself the master.
 */
using UnityEngine;
using System.Collections;

public class MasterTick : MonoBehaviour
{
    public float tickToDC = 2f;
    public float refreshRate = 1f;
    public float timeToDCMaster = 4f;
    public GameObject hostDCPopup;

    float tick;
    float dcTick;

    public PhotonView photonView;

    float masterDCTime;
    
    // Use this for initialization
    void Start()
    {
        dcTick = tickToDC;
        StartCoroutine(TickRoutine());
    }

    void Update()
    {
        dcTick -= Time.deltaTime;
        // With the defaults (refresh every 1 s, tickToDC 2 s), the popup appears after about two
        // seconds without a tick. masterDCTime then keeps counting and is reset only after a
        // handover attempt.
        if (dcTick <= 0)
        {
            if(MatchFSM.state != MatchState.ENDED)
            {
                hostDCPopup.SetActive(true);
                masterDCTime += Time.deltaTime;
                if (masterDCTime > timeToDCMaster)
                {
                    masterDCTime = 0;
                    ChangeMasterClientifAvailble();
                }
            }
            else
            {
                hostDCPopup.SetActive(false);
            }
        }
    }

    IEnumerator TickRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(refreshRate);
            if (PhotonNetwork.isMasterClient)
            {
                photonView.RPC("RPCRefreshTick", PhotonTargets.AllViaServer) ;
            }
        }
    }

    [PunRPC]
    void RPCRefreshTick()
    {
        dcTick = tickToDC;
        if (hostDCPopup.activeInHierarchy)
        {
            hostDCPopup.SetActive(false);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // When pausing as master, hands the role on and flushes queued commands immediately,
            // so the switch is sent before the app suspends.
            if (PhotonNetwork.connectionState == ConnectionState.Connected && PhotonNetwork.inRoom && PhotonNetwork.isMasterClient)
            {
                ChangeMasterClientifAvailble();
                PhotonNetwork.SendOutgoingCommands();
            }
        }
        else if (PhotonNetwork.connectionState == ConnectionState.Connected && PhotonNetwork.inRoom && PhotonNetwork.isMasterClient)
        {

        }
    }

    public void ChangeMasterClientifAvailble()
    {
        if (!PhotonNetwork.isMasterClient)
            return;
        // Needs another player in the room to pass the role to.
        if (PhotonNetwork.room.PlayerCount <= 1)
            return;

        PhotonNetwork.SetMasterClient(PhotonNetwork.masterClient.GetNext());
    }

    public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
    }
}
