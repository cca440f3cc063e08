/*
 * Shows one card that flips between a back side and a face side. Initialize sets the picture and
 * title, drops earlier click listeners and turns the face up. A pointer click turns the face up,
 * then passes the card to OnClicked listeners, and ShowBackSide turns it down. In the editor,
 * unset references are found among the children by name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.Memory
{
    public class MemoryItem : BaseMonoBehaviour, IPointerClickHandler
    {
        private const string BACKSIDE_NAME = "BackSide";
        private const string FACESIDE_NAME = "FaceSide";
        private const string IMAGE_NAME = "Image";

        [SerializeField]
        private GameObject _backSide;
        [SerializeField]
        private GameObject _faceSide;
        [SerializeField]
        private Image _image;
        [SerializeField]
        private TMP_Text _title;

        private bool _isInitialized;
        public bool IsInitialized => _isInitialized;
        public string Title => _title.text;

        /// <summary>
        /// Initialize clears this, so listeners must be added after each Initialize call or they
        /// are lost.
        /// </summary>
        public UnityAction<MemoryItem> OnClicked;

        public void Initialize(Sprite sprite, string title)
        {
            _isInitialized = true;
            _title.text = title;
            _image.sprite = sprite;
            OnClicked = null;
            ShowFaceSide();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The face is shown before listeners run, so a listener that calls ShowBackSide has
            // the last word.
            ShowFaceSide();
            OnClicked?.Invoke(this);
        }

        private void ShowFaceSide()
        {
            _backSide.SetActive(false);
            _faceSide.SetActive(true);
        }

        public void ShowBackSide()
        {
            _backSide.SetActive(true);
            _faceSide.SetActive(false);
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            if (_backSide.IsNullOrDefault())
            {
                _backSide = transform.FindChildRecursive(BACKSIDE_NAME).gameObject;
            }

            if (_faceSide.IsNullOrDefault())
            {
                _faceSide = transform.FindChildRecursive(FACESIDE_NAME).gameObject;
            }

            if (_image.IsNullOrDefault())
            {
                _image = transform.FindChildRecursive(IMAGE_NAME).GetComponent<Image>();
            }

            if (_title.IsNullOrDefault())
            {
                // Takes the first TextMeshProUGUI on this object or its children, not a child with
                // a given name.
                _title = gameObject.GetComponentInChildren<TextMeshProUGUI>();
            }
        }
    }
}
