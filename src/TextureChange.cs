using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the hero's renderers and materials: hides or shows the hero, applies the skin mesh and
/// material, and flashes the damage material on a hit.
/// </summary>
public class TextureChange : MonoBehaviour
{
    public SkinnedMeshRenderer skinnedMesh;
    public MeshRenderer meshBat;
    public MeshRenderer meshGun;
    public Mesh currentSkinnedMesh;

    [Header("Materials")]
    public Material matSkin;
    public Material matDamage;
    public Material matGrass;
    public Material matGun;
    public Material matInvisible;

    // Seconds the damage material stays on.
    public float damageTime = 0.1f;

    /// <summary>
    /// Body, gun and bat are hidden together; gun and bat exist only once their models are set.
    /// </summary>
    public void InvisibleHero(bool invisible)
    {
        skinnedMesh.enabled = !invisible;
        if (meshGun != null)
            meshGun.enabled = !invisible;
        if (meshBat != null)
            meshBat.enabled = !invisible;
    }

    public void SetupSkins()
    {
        skinnedMesh.sharedMesh = currentSkinnedMesh;
        skinnedMesh.material = matSkin;
    }

    /// <summary>
    /// Same arguments as Health.onDamageTaken; each hit restores matSkin damageTime after itself.
    /// </summary>
    public void DamageSkins(int damage, bool isCritical)
    {
        StartCoroutine(DamageRoutine());
    }

    IEnumerator DamageRoutine()
    {
        skinnedMesh.material = matDamage;
        yield return new WaitForSeconds(damageTime);
        skinnedMesh.material = matSkin;
    }
}
