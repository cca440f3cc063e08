using System;
using UnityEngine;
using WELVIZA.Messages;
using WELVIZA.Movement;

namespace WELVIZA.Camera
{
    /// <summary>
    /// The scene camera. It follows the player along x while Game.Settings.CAMERA_FOLLOW_FOR_PLAYER
    /// is on and ChangeCameraFollowingMessage has not switched following off; otherwise
    /// InputManager drags it with the pointer.
    /// </summary>
    public class CameraController : MonoBehaviour
    {
        public static CameraController Ref { get; private set; }

        public UnityEngine.Camera mainCamera;

        /// <summary>
        /// Pointer screen position of the last drag step; InputManager sets it on each press.
        /// </summary>
        public Vector3 _lastPanPos;

        public bool cameraDragging;

        [SerializeField] private float _dragThreshold = 10f;
        [SerializeField] private float _followSpeed = 3f;

        private bool _isFollowing = true;
        private IDisposable _disposable;

        private void Awake()
        {
            Ref = this;
        }

        private void OnEnable()
        {
            _disposable = MessageUtility.Subscribe<ChangeCameraFollowingMessage>(OnMessage);
        }

        private void OnDisable()
        {
            _disposable?.Dispose();
            _disposable = null;
        }

        private void OnMessage(ChangeCameraFollowingMessage message)
        {
            _isFollowing = message.Value;
        }

        private void LateUpdate()
        {
            var player = Player.Instance;
            if (!Game.Settings.CAMERA_FOLLOW_FOR_PLAYER || !_isFollowing || player == null)
                return;

            var position = transform.position;
            position.x = Mathf.Lerp(position.x, player.transform.position.x, _followSpeed * Time.deltaTime);
            if (position == transform.position)
                return;

            // Following moves the camera as a drag does, so it is announced the same way.
            transform.position = position;
            new CameraMoveMessage(transform.position).Publish();
        }

        /// <summary>
        /// Dragging starts once the pointer has left the press position by the threshold; from
        /// then on the camera moves along x by the pointer's world movement, against it.
        /// </summary>
        public void DragCamera(Vector3 startScreenPos, Vector3 currentScreenPos)
        {
            if (!cameraDragging && Vector3.Distance(startScreenPos, currentScreenPos) < _dragThreshold)
                return;

            cameraDragging = true;
            var delta = mainCamera.ScreenToWorldPoint(_lastPanPos) - mainCamera.ScreenToWorldPoint(currentScreenPos);
            _lastPanPos = currentScreenPos;
            if (delta.x == 0)
                return;

            transform.position += new Vector3(delta.x, 0, 0);
            new CameraMoveMessage(transform.position).Publish();
        }

        public void EndDragging()
        {
            cameraDragging = false;
        }
    }
}
