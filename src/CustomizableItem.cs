/*
 * Recolours or replaces the materials of an item's renderer.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class CustomizableItem : MonoBehaviour
{
	public int customizationLayer;
	public Color itemColor;
	public Material[] itemMaterials;
	public SkinnedMeshRenderer skinnedMeshRenderer;
	public MeshRenderer meshRenderer;
    
	public void ChangeColor(Color newColor)
	{
		// Changes the Material objects themselves, so every renderer sharing them changes colour
		// too.
		foreach (Material material in itemMaterials)
		{
			material.color = newColor;
		}
	}
    
	public void ChangeMaterial(Material[] newMaterial)
	{
		// A SkinnedMeshRenderer takes precedence; otherwise the MeshRenderer is used, and the
		// whole materials array is replaced.
		if (GetComponent<SkinnedMeshRenderer>() == null)
		{
			meshRenderer = GetComponent<MeshRenderer>();
			meshRenderer.materials = newMaterial;
		}
		else
		{
			skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
			skinnedMeshRenderer.materials = newMaterial;
		}
	}
}
