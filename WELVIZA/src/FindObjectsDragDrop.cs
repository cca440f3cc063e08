/*
 * Moves the dragged object to the last sibling index, so it draws above its siblings while it is
 * being dragged.
 */
using UnityEngine.EventSystems;

public class FindObjectsDragDrop : BaseDragDrop
{
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        gameObject.transform.SetSiblingIndex(transform.parent.childCount - 1);
    }
}
