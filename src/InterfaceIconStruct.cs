using UnityEngine;

/// <summary>
/// One icon of an IconChanger: the ids that show it, its sprite, its I2 term and the value of its
/// "VALOR" parameter.
/// </summary>
[System.Serializable]
public struct InterfaceIconStruct
{
    public string[] ID;
    public Sprite iconImage;
    public string text1;
    public string text2;
}
