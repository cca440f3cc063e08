/*
 * One place on a desk: it shows a seated student's name and hides the cover object, or shows the
 * cover when empty. Clicking a filled place empties it and publishes DeskIconClickMessage with
 * itself, so listeners can return the student. Initialize sets the empty state and is expected
 * before use.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using WELVIZA.Messages;
using SolroLix.Extensions;

namespace WELVIZA.Windows.StudentSeating
{
    public class DeskIcon : MonoBehaviour, IPointerClickHandler
    {
        private const string INACTIVE_OBJ = "cover";

        [SerializeField] private TMP_Text _name;
        [SerializeField] private GameObject _inactiveObj;

        /// <summary>
        /// True while a student is shown; clicks on an empty place are ignored.
        /// </summary>
        private bool _isActive;

        /// <summary>
        /// Not cleared by InActivate, so a message handler can still read StudentIcon after the
        /// click.
        /// </summary>
        private StudentIcon _studentIcon;

        public StudentIcon StudentIcon => _studentIcon;

        public void Initialize()
        {
            InActivate();
        }

        public void Activate(StudentIcon studentIcon)
        {
            SetActive(true);
            _name.text = studentIcon.Student.Name;
            _studentIcon = studentIcon;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!_isActive)
                return;

            // Emptied before publishing, so a second click during message handling is ignored.
            InActivate();

            new DeskIconClickMessage(this).Publish();
        }

        private void InActivate()
        {
            SetActive(false);
        }

        private void SetActive(bool isActive)
        {
            _name.gameObject.SetActive(isActive);
            _inactiveObj.SetActive(!isActive);
            _isActive = isActive;
        }

        /// <summary>
        /// Editor hook that fills empty references from the child named by INACTIVE_OBJ and the
        /// first TextMeshProUGUI below this object.
        /// </summary>
        private void OnValidate()
        {
            if (_inactiveObj.IsNullOrDefault())
            {
                _inactiveObj = transform.FindChildRecursive(INACTIVE_OBJ).gameObject;
            }

            if (_name.IsNullOrDefault())
            {
                _name = transform.GetComponentInChildren<TextMeshProUGUI>();
            }
        }
    }
}
