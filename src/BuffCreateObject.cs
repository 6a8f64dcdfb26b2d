using UnityEngine;

public class BuffCreateObject : Buff
{
    public GameObject objectToInstantiate;

    public Turret turret;
    public float heightModifier = 10.0f;

    GameObject instance;
    public string[] poolyPrefabName;

    /// <summary>
    /// Spawns an object heightModifier units above the buffed character, facing the same way, and
    /// links it back as a turret.
    /// </summary>
    public override void DoBuff(BuffControl _controller)
    {
        // As in the base, an inactive character gets no effects: the buff would never start or end.
        if (!_controller.charModel.CharControler.activeChar) return;
        base.DoBuff(_controller);

        if (PhotonNetwork.offlineMode)
        {
            Vector3 spawnPosition = new Vector3(_controller.transform.position.x, _controller.transform.position.y + heightModifier, _controller.transform.position.z);
            instance = Instantiate(objectToInstantiate, spawnPosition, Quaternion.identity);
            instance.transform.rotation = _controller.transform.rotation;
        }
        else
        {
            Vector3 spawnPosition = new Vector3(_controller.transform.position.x, _controller.transform.position.y + heightModifier, _controller.transform.position.z);
            instance = PhotonNetwork.Instantiate(objectToInstantiate.name, spawnPosition, Quaternion.identity, 0);
            instance.transform.rotation = _controller.transform.rotation;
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
