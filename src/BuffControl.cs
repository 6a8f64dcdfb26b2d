using System.Collections.Generic;
using UnityEngine;

public class BuffControl : MonoBehaviour
{
    [SerializeField]
    public CharModel charModel;

    [SerializeField]
    private Weapon weapon;
    PhotonView photonView;
    public int Team
    {
        get
        {
            return charModel.team;
        }
    }
    

    public System.Action<Buff> onBuffGained;
    public System.Action<Buff> onBuffLost;

    public List<Buff> buffList = new List<Buff>();


    void Start()
    {
        photonView = gameObject.GetPhotonView();
    }

    #region BUFF STUFF

    /// <summary>
    /// Replaces a non-stackable buff of the same ID, then spawns a fresh instance and starts it.
    /// </summary>
    public void GainBuff(Buff buff)
    {
        GameObject spawnedInstance = null;
        bool destroyExistingBuff = false;
        List<int> idsToBeRemoved = new List<int>();


       

        //se a buff nao oferece stacking, procura por ela na lista de buffs ativos, caso exista, sera destruida antes de criar a nova
        if (!buff.isStackable)
        {
            for (int i = 0; i < buffList.Count; i++)
            {
                if (buffList[i].ID == buff.ID)
                {
                    destroyExistingBuff = true;
                    // Only buff.ID is ever added, so this list holds at most repeated copies of
                    // one ID.
                    idsToBeRemoved.Add(buff.ID);
                }

            }
        }

        //destroi buff existente se existir
        if (destroyExistingBuff)
        {
            for (int k = 0; k < idsToBeRemoved.Count; k++)
            {
                // Buff.DestroyBuff ends the old buff (its end callbacks undo its effects) and
                // removes it from buffList, so the list is walked backwards.
                for (int i = buffList.Count - 1; i >= 0; i--)
                {
                    if (buffList[i].ID == idsToBeRemoved[k])
                        buffList[i].DestroyBuff();
                }
            }

        }

        //instancia a buff
        if (PhotonNetwork.offlineMode)
        {
            spawnedInstance = Instantiate(buff.gameObject, gameObject.transform);
        }
        else if (photonView.isMine)
        {
            spawnedInstance = PhotonNetwork.Instantiate(buff.name, transform.position, Quaternion.identity, 0);
        }
        else if (photonView.GetComponent<CharModel>().isBot && PhotonNetwork.isMasterClient)
        {
            spawnedInstance = PhotonNetwork.Instantiate(buff.name, transform.position, Quaternion.identity, 0);
        }
        else
        {
            // Remote copies spawn nothing; the owner's networked instance is the one that acts.
            return;
        }


        Buff spawnedBuff = spawnedInstance.GetComponent<Buff>();

        if (onBuffGained != null)
            onBuffGained.Invoke(spawnedBuff);

        //adiciona a buff na lista, e chama os efeitos atraves do metodo virtual "DoBuff";
        buffList.Add(spawnedBuff);
        // Added to the list before DoBuff so OnBuffChanged and removal by ID can find it.
        spawnedBuff.DoBuff(this);


        OnBuffChanged();

    }


    /// <summary>
    /// Only unregisters the buff; destroying the object is left to Buff.DestroyBuff.
    /// </summary>
    public void DestroyBuff(Buff buff)
    {
        if (onBuffLost != null)
            onBuffLost.Invoke(buff);

        buffList.Remove(buff);

        OnBuffChanged();

    }

    public void DestroyBuffByID(int ID)
    {
        Buff buffToDestroy = null;

        for (int i = 0; i < buffList.Count; i++)
        {
            if (buffList[i].ID == ID)
            {
                buffToDestroy = buffList[i];
                break;
            }
        }

        // Going through Buff.DestroyBuff runs onBuffEnded so effects are undone.
        if (buffToDestroy != null)
            buffToDestroy.DestroyBuff();
    }

    void OnBuffChanged()
    {
        foreach (Buff buff in buffList)
        {
            if (buff.OnBuffChanged != null)
                buff.OnBuffChanged.Invoke();
        }
    }

    #endregion
}
