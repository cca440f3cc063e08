/*
 * Drives one student's icon in the seating window. Initialize attaches a drag-and-drop component,
 * shows the name, orders the icon among its siblings by status and applies the status visuals.
 * BackIntoContainer repeats the ordering and visuals after the icon is returned to a parent. Only
 * an Active student shows the selected overlay and can be dragged, and SetOnlyIcon strips the icon
 * down to its picture or restores it. OnValidate fills unset references from child objects.
 */
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;
using SolroLix.Extensions;

namespace WELVIZA.Windows.StudentSeating
{
    public class StudentIcon : MonoBehaviour
    {
        private const string INACTIVE_OBJ = "cover";
        private const string ACTIVE_OBJ = "baseSelected";
        private const string BASEPANEL_OBJ = "base";
        /// <summary>
        /// Offsets added to the requested sibling index, so CompletedSeating icons ask for a higher
        /// slot than Active ones and InActive icons for a higher one still.
        /// </summary>
        private const int COMPLETEDSEATING_STATUS_VALUE = 1000;
        private const int INACTIVATE_STATUS_VALUE = 2000;

        [SerializeField]
        private TMP_Text _name;
        [SerializeField]
        private GameObject _inactiveObj;
        [SerializeField]
        private GameObject _activeObj;
        [SerializeField]
        private IconBaseDragDrop _dragDropComponent;
        [SerializeField]
        private Mask _mask;
        [SerializeField]
        private GameObject _basePanel;
        
        private StudentInClass _student;
        private int _index;
        
        public void Initialize(StudentInClass student, Transform draggingTransformParent, int siblingIndex)
        {
            // Each call adds a new IconBaseDragDrop to the object and overwrites the serialized
            // reference.
            _dragDropComponent = this.AddComponent<IconBaseDragDrop>();
            _dragDropComponent.Initialize(draggingTransformParent);
            _name.text = student.Name;
            _student = student;
            transform.SetSiblingIndex(CalculateSiblingIndex(student.StatusStudent, siblingIndex));
            // The raw index is kept rather than the offset one, so BackIntoContainer can recompute
            // the slot from the student's status at that time.
            _index = siblingIndex;
            SetStatus();
        }
        

        public void SetOnlyIcon(bool isOnlyIcon)
        {
            bool isAvatar = !isOnlyIcon;
            _name.gameObject.SetActive(isAvatar);
            _basePanel.SetActive(isAvatar);
            _mask.enabled = isAvatar;
            _inactiveObj.SetActive(isAvatar);
            // Both overlays are switched on together here, so SetStatus must run afterwards to
            // leave only the one matching the status.
            _activeObj.SetActive(isAvatar);
            
            if (isAvatar)
            {
                SetStatus();
            }
        }

        public StudentInClass Student => _student;
        
        public bool CheckHit(RectTransform targetRectTransform)
        {
            return _dragDropComponent.CheckHit(targetRectTransform);
        }

        public void BackIntoContainer(Transform parentTransform)
        {
            gameObject.SetActive(true);
            transform.SetParent(parentTransform);
            transform.SetSiblingIndex(CalculateSiblingIndex(_student.StatusStudent, _index));
            SetStatus();
        }

        private int CalculateSiblingIndex(StatusStudent statusStudent, int index)
        {
            // E.g. index 3 gives 3 for Active, 1003 for CompletedSeating and 2003 for InActive;
            // other statuses keep the index.
            switch (statusStudent)
            {
                case StatusStudent.Active:
                    break;
                case StatusStudent.InActive:
                    return index + INACTIVATE_STATUS_VALUE;
                case StatusStudent.CompletedSeating:
                    return index + COMPLETEDSEATING_STATUS_VALUE;
                default:
                    break;
            }
            return index;
        }

        private void SetStatus()
        {
            var status = _student.StatusStudent;
            _activeObj.SetActive(status == StatusStudent.Active);
            _inactiveObj.SetActive(status == StatusStudent.InActive);
            // CompletedSeating shows neither overlay, and only Active enables dragging.
            _dragDropComponent.enabled = status == StatusStudent.Active;
        }

        private void OnValidate()
        {
            // Only unset references are filled, from children named by the constants above or from
            // the first matching component below this transform.
            if (_inactiveObj.IsNullOrDefault())
            {
                _inactiveObj = transform.FindChildRecursive(INACTIVE_OBJ).gameObject;
            }
            
            if (_activeObj.IsNullOrDefault())
            {
                _activeObj = transform.FindChildRecursive(ACTIVE_OBJ).gameObject;
            }
            
            if (_name.IsNullOrDefault())
            {
                _name = transform.GetComponentInChildren<TextMeshProUGUI>();
            }

            if (_mask.IsNullOrDefault())
            {
                _mask = transform.GetComponentInChildren<Mask>();
            }

            if (_basePanel.IsNullOrDefault())
            {
                _basePanel = transform.FindChildRecursive(BASEPANEL_OBJ).gameObject;
            }
        }
    }
}
