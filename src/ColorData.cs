/*
 * Asset holding the skin and hair color palettes as two independent arrays.
 */
using UnityEngine;

public class ColorData : ScriptableObject {

    public Color[] skinColors;
    public Color[] hairColors;
}
