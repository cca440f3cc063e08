using System;
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Messages;
using SolroLix.Extensions;

namespace WELVIZA.Minigames.Basketball
{
    /// <summary>
    /// The ball in play: flies along the same arc the trajectory preview draws once thrown, and
    /// reports the throw, a cancelled aim and its fall out of the field through static events.
    /// </summary>
    [RequireComponent(typeof(Collider2D))]
    public class BallBB : BaseMonoBehaviour
    {
        /// <summary>
        /// World height below which a thrown ball is out of the field.
        /// </summary>
        [SerializeField] private float _fallOutHeight = -6f;

        public static BallBB Instance { get; private set; }

        public static event Action OnThrowSuccess;
        public static event Action OnFallOut;
        public static event Action OnThrowCancel;

        private Vector3 _origin;
        private Vector3 _speed;
        private float _flightTime;

        public Vector3 Position => transform.position;
        public bool IsThrown { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Announced from Start, so the gameplay that spawned the ball is already set up.
        /// </summary>
        private void Start()
        {
            SoundManagerBB.Instance.PlayBallSpawnSound();
            new LoadedBallBBMessage().Publish();
        }

        private void Update()
        {
            if (!IsThrown)
                return;

            // origin + speed * t + g * t² / 2, as in TrajectoryRendererBB.ShowTrajectory.
            _flightTime += Time.deltaTime;
            transform.position = _origin + _speed * _flightTime + Physics.gravity * _flightTime * _flightTime / 2f;
            if (transform.position.y >= _fallOutHeight)
                return;

            IsThrown = false;
            OnFallOut?.Invoke();
        }

        /// <summary>
        /// The hoop's checks are handled by BasketBB; anything else the flying ball touches plays
        /// the hit sound.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D col)
        {
            if (IsThrown && col.GetComponentInParent<BasketBB>().IsNullOrDefault())
                SoundManagerBB.Instance.PlayBallHitOtherSound();
        }

        public void Throw(Vector3 speed)
        {
            _origin = transform.position;
            _speed = speed;
            _flightTime = 0;
            IsThrown = true;
            SoundManagerBB.Instance.PlayBallThrowSound();
            OnThrowSuccess?.Invoke();
        }

        public void CancelThrow()
        {
            OnThrowCancel?.Invoke();
        }
    }
}
