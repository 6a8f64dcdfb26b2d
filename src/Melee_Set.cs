using UnityEngine;

public class Melee_Set : MonoBehaviour
{
    public CharView charView;
    public CharModel charModel;
    public HudManager hudManager;

    // Start is called before the first frame update
    void Start()
    {
        hudManager = FindObjectOfType<HudManager>();
        // The hero menu shows the same body, with no HudManager.
        if (hudManager == null)
            return;
        // Fields stay null until gameStart fires; SetMelee before then throws.
        hudManager.gameStart += SetUp;
    }
    void SetUp()
    {
        charView = hudManager.charView;
        charModel = hudManager.charModel;
    }

    /// <summary>
    /// Shows the weapon model, hides the melee model, then plays the shoot animation.
    /// </summary>
    public void SetMelee()
    {
        charView.weaponAppearence.SetActive(true);
        charView.meleeAppearence.SetActive(false);
        charView.AnimaShoot();
    }
}
