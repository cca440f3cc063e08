/*
 * Provides the drag surface for swipe sorting. Dragging slides the current item horizontally
 * inside the panel, and the release decides the result: a short drag springs back, and a longer
 * one raises OnSwiped with the side. The two buttons raise the same event without a drag. The
 * _canSwipe flag gates all of this and is switched by game start and end and by the spring-back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WELVIZA.Minigames.SwipeSorting
{
    public class SwipePanel : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public UnityEvent RightSwipeSoundEvent;
        public UnityEvent WrongSwipeSoundEvent;

        [SerializeField]
        private float _sensitivity = 50;
        [SerializeField]
        private float _swipeMinDistance = 40;
        [SerializeField]
        private Button _leftSwipeBut;
        [SerializeField]
        private Button _rightSwipeBut;
        [SerializeField]
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// The bool argument is true for a left swipe.
        /// </summary>
        public UnityAction<SwipeSortingItem, bool> OnSwiped;

        private SwipeSortingItem _currentItem;

        private bool _canSwipe;
        private RectTransform _rect;
        private float _panelXBound;

        private void Start()
        {
            _rect = GetComponent<RectTransform>();
            // Items are clamped to half the panel width on each side; for example, a 600-wide
            // panel gives ±300.
            _panelXBound = _rect.sizeDelta.x / 2;
            
            // The buttons swipe only while a drag could, not while a short drag springs back or after the end.
            _leftSwipeBut.onClick.AddListener(() => { if (_canSwipe) OnSwiped?.Invoke(_currentItem, true); });
            _rightSwipeBut.onClick.AddListener(() => { if (_canSwipe) OnSwiped?.Invoke(_currentItem, false); });
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_currentItem == null)
            {
                return;
            }
            
            if (!_canSwipe)
            {
                return;
            }

            // Example: a 108 px drag on a 1080 px wide screen with sensitivity 50 moves the item 5
            // units.
            float x = eventData.delta.x / Screen.width * _sensitivity;

            _currentItem.RectT.anchoredPosition = new Vector2(
                Mathf.Clamp(_currentItem.RectT.anchoredPosition.x + x, -_panelXBound, _panelXBound), 0);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (_currentItem == null)
            {
                return;
            }
            
            if (!_canSwipe)
            {
                return;
            }

            // Example: with a minimum of 40, a release at x = -25 springs back, while a release at
            // x = -60 swipes left (true).
            if (Mathf.Abs(_currentItem.RectT.anchoredPosition.x) < _swipeMinDistance)
            {
                _canSwipe = false;
                _currentItem.MoveTo(Vector2.zero, () => { _canSwipe = true; });
                return;
            }

            OnSwiped?.Invoke(_currentItem, _currentItem.RectT.anchoredPosition.x < 0);
        }

        public void SetCurrentItem(SwipeSortingItem item)
        {
            _currentItem = item;
        }

        public void OnStartGame()
        {
            _canvasGroup.alpha = 1;
            
            SetCanSwipe(true);
        }

        /// <summary>
        /// Destroys the current item and hides the panel through alpha; OnStartGame sets alpha back
        /// to 1.
        /// </summary>
        public void OnEndGame()
        {
            SetCanSwipe(false);
            
            if (_currentItem != null)
            {
                Destroy(_currentItem.gameObject);
            }
            
            _canvasGroup.alpha = 0;
        }

        public void SetCanSwipe(bool canSwipe)
        {
            _canSwipe = canSwipe;
        }
    }
}
