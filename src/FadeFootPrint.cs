/*
 * Fades a black footprint sprite: each enable resets alpha to startAlpha, then every LateUpdate
 * subtracts velocityAlpha, clamped at 0, and fading stops once alpha drops below 5.
 */
using UnityEngine;

public class FadeFootPrint : MonoBehaviour
{
    public SpriteRenderer sprite;
    public byte startAlpha, velocityAlpha;
    byte alpha;
    bool onAlpha;

    private void OnEnable()
    {
        alpha = startAlpha;
        onAlpha = true;
    }

    void LateUpdate()
    {
        if (onAlpha)
        {
            alpha = (byte)Mathf.Max(0, alpha - velocityAlpha);
            sprite.color = new Color32(0, 0, 0, alpha);
            if (alpha < 5) onAlpha = false;
        }
    }
}
