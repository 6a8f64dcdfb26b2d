using UnityEngine;

/// <summary>
/// Language holder of the loading scene; I2 Localization does the translating.
/// </summary>
public class MultiLanguage : MonoBehaviour
{
}
