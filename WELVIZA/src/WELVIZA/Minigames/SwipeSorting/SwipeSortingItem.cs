/*
 * Represents one sortable card. It exposes its Image and RectTransform, moves to a target at a
 * fixed speed and calls back on arrival, and plays a particle burst coloured by the result. Only
 * one move runs at a time.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WELVIZA.Architecture;

namespace WELVIZA.Minigames.SwipeSorting
{
    public class SwipeSortingItem : BaseMonoBehaviour
    {
        [SerializeField]
        private float _moveSpeed = 1000;
        [SerializeField]
        private Color trueColor = Color.green;
        [SerializeField]
        private Color wrongColor = Color.red;

        public Image Image;
        public RectTransform RectT;

        private ParticleSystem _vfx;

        private Coroutine _moveToCor;

        private void Start()
        {
            _vfx = GetComponentInChildren<ParticleSystem>();
        }

        public void PlayEffect(bool trueSwipe)
        {
            if (_vfx == null)
            {
                return;
            }
            
            // The colour is set on the main module before Play; with no child particle system,
            // nothing happens.
            ParticleSystem.MainModule main = _vfx.main;
            main.startColor = trueSwipe ? trueColor : wrongColor;
            _vfx.Play();
        }

        /// <summary>
        /// A call during a running move is ignored, and its callback never runs.
        /// </summary>
        public void MoveTo(Vector2 target, UnityAction callback)
        {
            if (_moveToCor != null)
            {
                return;
            }
            
            // Already there (a wrong swipe by a button leaves the item in the centre): the coroutine would end before
            // StartCoroutine returned, and the routine stored after its end would block every later move.
            if (RectT.anchoredPosition.Equals(target))
            {
                callback?.Invoke();
                return;
            }

            _moveToCor = StartCoroutine(MoveToIenum(target, callback));
        }

        /// <summary>
        /// MoveTowards lands exactly on the target, so the equality loop ends. The callback runs
        /// before _moveToCor is cleared, so a MoveTo on this item from inside the callback is
        /// ignored.
        /// </summary>
        private System.Collections.IEnumerator MoveToIenum(Vector2 target, UnityAction callback)
        {
            while (!RectT.anchoredPosition.Equals(target))
            {
                RectT.anchoredPosition =
                    Vector2.MoveTowards(RectT.anchoredPosition, target, _moveSpeed * Time.deltaTime);
                yield return null;
            }
            
            callback?.Invoke();
            _moveToCor = null;
        }

        /// <summary>
        /// Editor-time refresh of RectT and Image from this object's own components.
        /// </summary>
        protected override void OnEditorValidate()
        {
            RectT = GetComponent<RectTransform>();
            Image = GetComponent<Image>();
        }
    }
}
