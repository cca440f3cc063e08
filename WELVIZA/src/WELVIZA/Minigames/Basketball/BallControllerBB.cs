using System;
using UnityEngine;
using UnityEngine.EventSystems;
using WELVIZA.Architecture;

namespace WELVIZA.Minigames.Basketball
{
    /// <summary>
    /// Slingshot control of the ball: dragging away from it aims the throw the opposite way, faster
    /// the longer the pull; the preview follows the drag and the release throws.
    /// </summary>
    public class BallControllerBB : BaseMonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private BallBB _ball;
        [SerializeField] private TrajectoryRendererBB _trajectory;
        [SerializeField] private float _maxDistance = 2f;
        /// <summary>
        /// A shorter pull is released without a throw.
        /// </summary>
        [SerializeField] private float _minDistance = .3f;
        [SerializeField] private float _force = 5f;

        public event Action OnDrag;
        public event Action OnDrop;

        private bool _isDragging;

        public float Distance { get; private set; }
        public Vector3 Direction { get; private set; }

        private Vector3 Speed => -Direction * Distance * _force;

        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            // One throw per ball: the next ball comes after this one falls out.
            if (_ball.IsThrown)
                return;
            _isDragging = true;
            OnDrag?.Invoke();
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            if (!_isDragging)
                return;
            Vector3 pull = (Vector2)(UnityEngine.Camera.main.ScreenToWorldPoint(eventData.position) - _ball.Position);
            Distance = Mathf.Min(pull.magnitude, _maxDistance);
            Direction = pull.normalized;
            _trajectory.ShowTrajectory(_ball.Position, Speed);
        }

        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            if (!_isDragging)
                return;
            _isDragging = false;
            OnDrop?.Invoke();
            if (Distance < _minDistance)
                _ball.CancelThrow();
            else
                _ball.Throw(Speed);
        }
    }
}
