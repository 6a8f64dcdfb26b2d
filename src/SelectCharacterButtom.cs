/*
 * Colours a hero selection button once its CharData finishes loading. The equipped hero gets
 * chosenColor on both images. An owned hero gets unlockedColor on the background and chosenColor
 * on the icon. An unowned hero gets lockedColor on both.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectCharacterButtom : MonoBehaviour {

    CharData charData;

    public Image buttonBG;
    public Image buttonIcon;
    public bool hasWeapon;
    public Color lockedColor;
    public Color unlockedColor;
    public Color chosenColor;

    void OnEnable() {
        charData = GetComponent<CharData>();
        // Subscribes on every enable, and CharLoaded removes itself on the first callback, so each
        // enable reacts to exactly one load.
        charData.onDataLoaded += CharLoaded;
    }

    public void CharLoaded(CharData data)
    {
        charData.onDataLoaded -= CharLoaded;

        if (data.id == Singleton<PlayerData>.Instance.equippedHero)
            LockChar(false, true);
        else
            LockChar(!data.hasChar, false);
    }

    public void LockChar(bool isLocked, bool isEquipped)
    {
        // The equipped state takes precedence and returns early, so the isLocked argument is
        // ignored for it.
        if (isEquipped)
        {
            buttonBG.color = chosenColor;
            buttonIcon.color = chosenColor;
            return;
        }

        if (isLocked)
        {
            buttonIcon.color = lockedColor;
            buttonBG.color = lockedColor;
        } else if (!isLocked)
        {
            buttonIcon.color = chosenColor;
            buttonBG.color = unlockedColor;
        }
    }
}
