using UnityEngine;

public class BuffCreateObject : Buff
{
    public GameObject objectToInstantiate;

    public Turret turret;
    public float heightModifier = 10.0f;

    GameObject instance;
    public string[] poolyPrefabName;

    /// <summary>
    /// Spawns an object heightModifier units above the local player, facing the same way, and links
    /// it back as a turret.
    /// </summary>
    public override void DoBuff(BuffControl _controller)
    {
        base.DoBuff(_controller);

        if (PhotonNetwork.offlineMode)
        {
            // Uses MatchFSM.localPlayer, not the buffed character, so bot buffs spawn at the local
            // player.
            Vector3 newVector = new Vector3(MatchFSM.localPlayer.transform.position.x, MatchFSM.localPlayer.transform.position.y + heightModifier, MatchFSM.localPlayer.transform.position.z);
            instance = Instantiate(objectToInstantiate, newVector, Quaternion.identity);
            instance.transform.rotation = MatchFSM.localPlayer.transform.rotation;
        }
        else
        {
            Vector3 newVector = new Vector3(MatchFSM.localPlayer.transform.position.x, MatchFSM.localPlayer.transform.position.y + heightModifier, MatchFSM.localPlayer.transform.position.z);
            instance = PhotonNetwork.Instantiate(objectToInstantiate.name, newVector, Quaternion.identity, 0);
            instance.transform.rotation = MatchFSM.localPlayer.transform.rotation;
        }

        Debug.Log("CREATING TURRET");
        // The prefab must carry a Turret component or the following lines throw.
        turret = instance.GetComponent<Turret>();
        turret.ownerCharModel = _controller.charModel;
        turret.buff = this;
        turret.buffControl = _controller;

        onBuffEnded += EndInstance;

        // A second duration timer runs alongside Buff.Update; either may unregister the buff.
        StartCoroutine(EndSpawn());
    }

    private void EndInstance()
    {
        this.controller.DestroyBuff(this);
    }

    System.Collections.IEnumerator EndSpawn()
    {
        Debug.Log("ENDIGN SPAWNER");
        yield return new WaitForSeconds(duration);
        EndInstance();
    }
}
