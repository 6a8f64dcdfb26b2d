/*
 * Swaps a character's look: it loads weapon prefabs from Resources into a hand slot and copies a
 * body mesh and materials from another renderer. Each slot keeps one live instance, and the
 * previous one is destroyed before a new one loads.
 */
using RootMotion.FinalIK;
using UnityEngine;

public class CharCustomization : MonoBehaviour
{
    public Buff ultimate;
    public Buff special;
    private int m_genderID;
    private int m_skinColorID;
    private int m_hairColorID;
    private int m_hatID;
    private int m_facialHairID;
    private int m_hairID;

    private Color hairColor;
    private Color bodyColor;

    public AimIK aimIk;
    public Transform character;

    public Transform leftHandPivot;
    public Transform rightHandPivot;
    public Transform backMeleePivot;

    public Material normalMaterial;
    public Material hitMaterial;

    public SkinnedMeshRenderer skinnedMesh;
    public MeshRenderer meshBat;

    public FootSmoke footSmoke;
    public GameObject weaponMelee;

    string URL = "Characters/Main";

    GameObject hairInstance, facialHairInstance, hatInstance, weapon1Instance, weapon2Instance;

    ColorData colorData;

    public Transform[] wormPoints;

    public GameObject[] conditionFXs;

    /// <summary>
    /// Slot 1 uses the left hand; any other value uses the right. Id 3 loads
    /// "Characters/Main/Weapons/WEAPON_3". If nothing loads, the old instance in that slot is still
    /// destroyed and none replaces it. The new weapon takes unit local scale and identity local
    /// rotation under its pivot.
    /// </summary>
    private void ChangeWeapon(int id, int slot)
    {

        if (weapon2Instance != null && slot != 1)
        {
            Destroy(weapon2Instance);
        }

        if (weapon1Instance != null && slot == 1)
        {
            Destroy(weapon1Instance);
        }

        GameObject weaponGO = Resources.Load(URL + "/Weapons/WEAPON_" + id, typeof(GameObject)) as GameObject;

        if (weaponGO != null)
        {
            weaponGO = Instantiate(weaponGO);
            if (slot == 1)
            {
                weaponGO.transform.parent = leftHandPivot;
                weapon1Instance = weaponGO;
            }
            else
            {
                weaponGO.transform.parent = rightHandPivot;
                weapon2Instance = weaponGO;
            }

            weaponGO.transform.localScale = Vector3.one;
            weaponGO.transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Copies both mesh and materials, so the body's look follows the source renderer.
    /// </summary>
    public void ChangeBody(SkinnedMeshRenderer _skinnedMeshRenderer)
    {
        skinnedMesh.sharedMesh = _skinnedMeshRenderer.sharedMesh;
        skinnedMesh.materials = _skinnedMeshRenderer.materials;
    }
}
