using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;
using WELVIZA.Messages;
using SolroLix.Helpers;

namespace WELVIZA.Movement
{
    /// <summary>
    /// The player character: walks to the clicked floor point, or to a clicked object and then
    /// clicks it. Input is taken only while the component is enabled and its object active.
    /// </summary>
    public class Player : SingletonMonoBehaviour<Player>
    {
        private const string IDLE_ANIMATION = "idle";
        private const string WALK_ANIMATION = "walk";
        private const string INTERACT_ANIMATION = "interact";

        [SerializeField] private SkeletonAnimation _skeletonAnimation;
        [SerializeField] private float _speed = 3f;

        private IDisposable[] _disposables;
        private Coroutine _walk;

        public SkeletonAnimation Skeleton_Animation => _skeletonAnimation;

        private void OnEnable()
        {
            _disposables = new[]
            {
                MessageUtility.Subscribe<UserInputPlayerMovementMessage>(OnMessage),
                MessageUtility.Subscribe<UserInputClickableItemMessage>(OnMessage),
            };
        }

        private void OnDisable()
        {
            _disposables?.Dispose();
            _disposables = null;
        }

        /// <summary>
        /// Hiding deactivates the whole object, which also stops a walk in progress.
        /// </summary>
        public void HidePlayer(bool value)
        {
            gameObject.SetActive(!value);
        }

        private void OnMessage(UserInputPlayerMovementMessage message)
        {
            WalkTo(message.ClickPosition.x, message.ClickPosition.y, null);
        }

        /// <summary>
        /// The player keeps its own height and walks below the object.
        /// </summary>
        private void OnMessage(UserInputClickableItemMessage message)
        {
            WalkTo(message.Clickable.GetWorldPosition().x, transform.position.y, message.Clickable);
        }

        /// <summary>
        /// A new target replaces the walk in progress, and its object is not clicked.
        /// </summary>
        private void WalkTo(float x, float y, IClickable clickable)
        {
            if (_walk != null)
                StopCoroutine(_walk);
            _walk = StartCoroutine(Walk(new Vector3(x, y, transform.position.z), clickable));
        }

        private IEnumerator Walk(Vector3 target, IClickable clickable)
        {
            _skeletonAnimation.AnimationState.SetAnimation(0, WALK_ANIMATION, true);
            while (transform.position != target)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, _speed * Time.deltaTime);
                yield return null;
            }

            _skeletonAnimation.AnimationState.SetAnimation(0, IDLE_ANIMATION, true);
            _walk = null;
            if (clickable == null)
                yield break;

            new PlaySFXMessage(clickable.GetInteractSound()).Publish();
            if (clickable.HasInteractAnimation())
            {
                _skeletonAnimation.AnimationState.SetAnimation(0, INTERACT_ANIMATION, false);
                _skeletonAnimation.AnimationState.AddAnimation(0, IDLE_ANIMATION, true, 0);
            }

            clickable.OnClick();
        }
    }
}
