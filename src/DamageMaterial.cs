/*
 * Flashes matDamage on the mesh and skinned mesh for 0.1 seconds on every damage event raised by
 * the Health component, then puts matSkin back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DamageMaterial : MonoBehaviour
{
	[Header("Material Damage")]
	public MeshRenderer meshRender;
	public SkinnedMeshRenderer skinnedMesh;
	public Material matSkin;
	public Material matDamage;
	public Material matBroken;
    
	private Health health;
    
	private void Awake()
	{
		// Health must be on this object, since Awake subscribes to it straight away.
		health = GetComponent<Health>();
		health.onDamageTaken += HitObj;
	}
	
	private IEnumerator DamageInteractive()
	{
		if (meshRender != null)
		{
			meshRender.material = matDamage;
		}
		if (skinnedMesh != null)
		{
			skinnedMesh.material = matDamage;
		}
		yield return new WaitForSeconds(0.1f);
		if (meshRender != null)
		{
			meshRender.material = matSkin;
		}
		if (skinnedMesh != null)
		{
			skinnedMesh.material = matSkin;
		}
	}
    
	private void HitObj(int damage, bool critical)
	{
		StartCoroutine(DamageInteractive());
	}
}
