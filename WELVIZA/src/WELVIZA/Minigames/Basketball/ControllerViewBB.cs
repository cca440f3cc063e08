/*
 * Shows a control area and a pointer while BallControllerBB reports a drag, and hides them on
 * drop. Show starts a pointer-follow coroutine and grows the area from its current scale to the
 * scale captured in Awake. Hide stops the following and shrinks the area. Each resize can be
 * interrupted by the other through the stored coroutine handles.
 */
using System.Collections;
using UnityEngine;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.Minigames.Basketball
{
    public class ControllerViewBB : BaseMonoBehaviour
    {
        [SerializeField] private BallControllerBB _ballController;
        [SerializeField] private SpriteRenderer _controlArea;
        [SerializeField] private SpriteRenderer _controlPointer;

        private float _increaseTime = .3f;
        private Vector3 _controlAreaSize;
        private Coroutine _followCursor;
        private Coroutine _increaseSize;
        private Coroutine _decreaseSize;
        private WaitForEndOfFrame _wait = new WaitForEndOfFrame();

        private void OnEnable()
        {
            _ballController.OnDrag += Show;
            _ballController.OnDrop += Hide;
        }

        private void OnDisable()
        {
            _ballController.OnDrag -= Show;
            _ballController.OnDrop -= Hide;
        }

        private void Awake()
        {
            // Captured before Start's Hide sets the scale to zero, so Show has a size to grow back
            // to.
            _controlAreaSize = _controlArea.transform.localScale;
        }
        private void Start()
        {
            // No grow has run yet, so this sets the area's scale to zero at once and hides the
            // pointer.
            Hide();
        }

        private void Show()
        {
            _followCursor = StartCoroutine(FollowCursorPosition());
            if (!_decreaseSize.IsNullOrDefault())
            {
                StopCoroutine(_decreaseSize);
            }
            _increaseSize = StartCoroutine(ResizeControlArea(_controlAreaSize));
            _controlPointer.enabled = true;
        }

        private void Hide()
        {
            if (!_followCursor.IsNullOrDefault())
            {
                StopCoroutine(_followCursor);
            }
            if (!_increaseSize.IsNullOrDefault())
            {
                StopCoroutine(_increaseSize);
                // Shrinks from whatever scale the grow had reached. If no grow was ever started,
                // the area is zeroed at once.
                _decreaseSize = StartCoroutine(ResizeControlArea(Vector3.zero));
            }
            else
            {
                _controlArea.transform.localScale = Vector3.zero;
            }
            _controlPointer.enabled = false;
        }

        private IEnumerator ResizeControlArea(Vector3 targetSize)
        {
            float elapsedTime = 0;
            Vector3 startingScale = _controlArea.transform.localScale;
            while (elapsedTime < _increaseTime)
            {
                elapsedTime += Time.deltaTime;
                // Lerp clamps t to 0..1, so the overshoot on the last frame lands exactly on
                // targetSize. Example at timeScale 1: after 0.15 s, t is 0.5 and the scale is
                // halfway.
                _controlArea.transform.localScale = Vector3.Lerp(startingScale, targetSize, elapsedTime / _increaseTime / Time.timeScale);
                yield return _wait;
            }
        }

        private IEnumerator FollowCursorPosition()
        {
            while (true)
            {
                // Places the pointer Distance units from the parent's origin, on the side opposite
                // Direction.
                _controlPointer.transform.localPosition = _ballController.Distance * -_ballController.Direction;
                yield return null;
            }
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            if (_ballController.IsNullOrDefault())
            {
                _ballController = GetComponentInParent<BallControllerBB>();
            }
        }
    }
}
