/*
 * A drag-and-drop icon that moves under a chosen parent when a drag begins and can test whether it
 * lies over a target rect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SolroLix.Extensions;

namespace WELVIZA.Windows.StudentSeating
{
    public class IconBaseDragDrop : BaseDragDrop
    {
        private Transform _draggingParent;

        /// <summary>
        /// Without this call, dragging keeps the icon under its current parent.
        /// </summary>
        public void Initialize(Transform draggingParentRectTransform)
        {
            _draggingParent = draggingParentRectTransform;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);

            // Passing true keeps the icon's world position, so it does not jump on screen when
            // reparented.
            if (!_draggingParent.IsNullOrDefault())
            {
                transform.SetParent(_draggingParent, true);
            }
        }

        /// <summary>
        /// Converts the target's position into this icon's parent space and treats it as the centre
        /// of a box with the target's width and height. The icon hits when its local position lies
        /// strictly inside that box; for example, a target 100 wide at x 0 accepts icon x only
        /// between -50 and 50.
        /// </summary>
        public bool CheckHit(RectTransform targetRectTransform)
        {
            var fromPosition = transform.localPosition;
            var inTransformPoint = transform.parent.InverseTransformPoint(targetRectTransform.position);

            var rect = targetRectTransform.rect;

            return inTransformPoint.x - rect.width / 2 < fromPosition.x &&
                   inTransformPoint.x + rect.width / 2 > fromPosition.x &&
                   inTransformPoint.y - rect.height / 2 < fromPosition.y &&
                   inTransformPoint.y + rect.height / 2 > fromPosition.y;
        }
    }
}
