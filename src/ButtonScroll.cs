/*
 * A Button that drops ordinary click and pointer-up handling and instead clicks when the pointer
 * leaves it while no drag is in progress.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ButtonScroll : Button
{
    public override void OnPointerClick(PointerEventData eventData)
    {
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (interactable)
        {
            base.OnPointerExit(eventData);
            // Leaving without a drag counts as a tap, so the base handler raises the click;
            // leaving at the end of a scroll drag does not.
            if (!eventData.dragging)
            {
                base.OnPointerClick(eventData);
            }
        }
    }
}
