using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One day slot of the daily reward popup: its day, amount and the icon of its reward type
/// (0 soft, 1 hard, 2 chest); only today's slot can be tapped, earlier ones show as collected.
/// </summary>
public class RewardItem : MonoBehaviour
{
    public Text dayText;
    public Text valueText;
    public Image[] icons;
    public Button button;
    public GameObject collectedMark;
    public Color collectedColor;

    public int index;
    public int type;

    /// <summary>
    /// Shows day index + 1, the amount and the icon of the type, with the slot not tappable until
    /// EnableButton.
    /// </summary>
    public void SetValues(int _index, string value, int _type)
    {
        index = _index;
        type = _type;

        dayText.text = (index + 1).ToString();
        valueText.text = value;

        for (int i = 0; i < icons.Length; i++)
        {
            icons[i].gameObject.SetActive(i == type);
        }

        button.interactable = false;
        collectedMark.SetActive(false);
    }

    public void EnableButton()
    {
        button.interactable = true;
    }

    /// <summary>
    /// Marks the slot as already collected and greys its type's icon.
    /// </summary>
    public void DisableButton(int _type)
    {
        button.interactable = false;
        icons[_type].color = collectedColor;
        collectedMark.SetActive(true);
    }
}
