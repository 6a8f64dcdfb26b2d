/*
 * Shows a floating combat number that faces the camera. Each time it is enabled it finds "Main
 * Camera" and matches the camera's orientation, and SetText picks a color and an icon by
 * DamageTextType and writes the number.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class DamageTextManager : MonoBehaviour
{
    private Camera my_camera;
    private Weapon weapon;
    private int randomText;
    public TextMeshPro _textInfo;
 
    public SpriteRenderer sprite;
    public Sprite spriteDamage;
    public Sprite spriteCritial;
    public Sprite spriteHeal;

    public Color[] textColors;

    private void OnEnable()
    {
        my_camera = GameObject.Find("Main Camera").GetComponent<Camera>();

        // Looks at a point ahead along the camera's forward, with the camera's up, so the text
        // lies parallel to the screen instead of pointing at the camera's position.
        transform.LookAt(transform.position + my_camera.transform.rotation * Vector3.forward,
           my_camera.transform.rotation * Vector3.up);
    }


    public void SetText(int damage, DamageTextType type)
    {
        // A zero amount leaves the text, color and icon from the previous use unchanged.
        if(damage == 0)
        {
            return;
        }
        // textColors needs at least three entries: 0 normal, 1 critical, 2 healing.
        switch (type)
        {
            case DamageTextType.CRITICAL:
                _textInfo.faceColor = textColors[1];
                sprite.sprite = spriteCritial;
                break;
            case DamageTextType.HEALING:
                _textInfo.faceColor = textColors[2];
                sprite.sprite = spriteHeal;
                break;
            case DamageTextType.NORMAL:
                _textInfo.faceColor = textColors[0];
                sprite.sprite = spriteDamage;
                break;
        }

        _textInfo.text = damage.ToString();
    }

}
