/*
 * Moves a basket hoop around its spawn zone and decides, for each throw, whether the ball went
 * through it. Static events on BallBB drive each round. A successful throw resets the three check
 * colliders and starts a coroutine that enables the top or left check depending on the ball's
 * height. Trigger contacts then switch to the bottom check or play a miss, and falling out reports
 * the result through OnScoreChanged. The basket then glides back to its spawn position, publishes
 * MovedToStartPositionBasketMessage and starts its next movement, taken from the gameplay's move
 * list in order and then at random.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using SolroLix.Extensions;
using WELVIZA.Architecture;
using WELVIZA.Messages;

namespace WELVIZA.Minigames.Basketball
{
    [RequireComponent(typeof(Collider2D))]
    public class BasketBB : BaseMonoBehaviour
    {
        [SerializeField] private GameplayBB _gameplay;
        [SerializeField] private BasketAnimationBB _animation;
        [SerializeField] private ParticleSystem _fx;
        [SerializeField] private Collider2D _topCheck;
        [SerializeField] private Collider2D _botCheck;
        [SerializeField] private Collider2D _leftCheck;
        /// <summary>
        /// Units per second passed to MoveTowards in MoveTo. At 0, MoveTo never finishes, so no
        /// later movement is selected.
        /// </summary>
        [SerializeField] private float _moveSpeed = 1f;
        /// <summary>
        /// Only a starting value: CheckAndSetMoveType overwrites it before each movement, and Type
        /// reports whatever is current, which GameplayBB uses to pick the reward.
        /// </summary>
        [SerializeField] private MoveType _moveType = MoveType.Static;
        [SerializeField] private SpawnZoneBB _spawnZoneBB;

        /// <summary>
        /// Raised once per throw from StopTracking, with true when the ball reached the bottom
        /// check after entering from the top.
        /// </summary>
        public UnityAction<bool> OnScoreChanged;

        public MoveType Type => _moveType;
        /// <summary>
        /// World position of the top check, the aim point GameManagerBB draws the tutorial
        /// trajectory to.
        /// </summary>
        public Vector3 Target => _topCheck.transform.position;

        /// <summary>
        /// Private working list, consumed from the front, one entry each time the basket returns to
        /// its start position.
        /// </summary>
        private List<MoveType> _moveTypes;
        private Coroutine _moveVerticalCoroutine;
        private Coroutine _moveHorizontalCoroutine;
        private Coroutine _moveBothAxisCoroutine;
        private Coroutine _ballTrackingCoroutine;

        /// <summary>
        /// Set by the first bottom-check contact of a throw. It blocks repeated effects and is the
        /// value OnScoreChanged reports.
        /// </summary>
        private bool _isScoreChanged;

        private void OnEnable()
        {
            // Removing first keeps a second enable from adding the handlers to the static events
            // twice.
            Unsubscribe();
            Subscribe();
        }

        private void OnDisable()
        {
            Unsubscribe();
        }

        private void Start()
        {
            if (!_gameplay.IsNullOrDefault())
            {
                // ToList builds a new list, so the removals in CheckAndSetMoveType leave the
                // gameplay's own sequence untouched. GameplayBB.Init must already have supplied
                // the moves.
                _moveTypes = _gameplay.Moves.ToList();
            }
            // Even the first round starts with the trip to the spawn position, which also selects
            // the first movement.
            StartCoroutine(MoveToStartPosition());
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            if (!col.TryGetComponent(out BallBB _))
                return;

            // The enabled flags act as state. If top is enabled, the ball entered from above. If
            // left is enabled, it came from below. If neither is enabled, only the bottom check is
            // live after a top entry.
            if (_topCheck.enabled == true)
            {
                // Turns top and left off and bottom on, which also ends the Tracking loop.
                EnableSecondCheck(true);
            }
            else if (_leftCheck.enabled == true)
            {
                _animation.PlayMissAnimation();
            }
            else
            {
                // Only the first bottom contact per throw counts. Later contacts are ignored until
                // the next StartTracking.
                if (_isScoreChanged == true)
                    return;
                _fx.Play();
                _isScoreChanged = true;
                _animation.PlayHitAnimation();
                SoundManagerBB.Instance.PlayBallHitRingSound();
            }
        }

        private void Subscribe()
        {
            BallBB.OnThrowSuccess += StartTracking;
            BallBB.OnFallOut += StopTracking;
        }

        private void Unsubscribe()
        {
            BallBB.OnThrowSuccess -= StartTracking;
            BallBB.OnFallOut -= StopTracking;
        }

        private void CheckBallHit()
        {
            OnScoreChanged?.Invoke(_isScoreChanged);
        }

        private void EnableSecondCheck(bool value)
        {
            // true gives the scoring phase, with only bottom live. false restores the entry phase,
            // with top and left live, as StartTracking does before each throw.
            _topCheck.enabled = !value;
            _leftCheck.enabled = !value;
            _botCheck.enabled = value;
        }

        private void SelectMovement()
        {
            CheckAndSetMoveType();
            switch (_moveType)
            {
                case MoveType.DynamicVertical:
                    _moveVerticalCoroutine = StartCoroutine(MoveVertical());
                    break;
                case MoveType.DynamicHorizontal:
                    _moveHorizontalCoroutine = StartCoroutine(MoveHorizontal());
                    break;
                case MoveType.DynamicBothAxis:
                    _moveBothAxisCoroutine = StartCoroutine(MoveBothAxis());
                    break;
            }
        }

        private void CheckAndSetMoveType()
        {
            // Example: moves [DynamicVertical, Static] give vertical movement in the first round,
            // static in the second, and random choices after that.
            if (_moveTypes.Count > 0)
            {
                _moveType = _moveTypes[0];
                _moveTypes.RemoveAt(0);
            }
            else
            {
                var enumLength = System.Enum.GetValues(typeof(MoveType)).Length;
                // Integer Random.Range excludes the upper bound, so with four members this gives 0
                // to 3, matching the members' default numbering. Static can be drawn too, and then
                // SelectMovement starts no coroutine.
                _moveType = (MoveType)Random.Range(0, enumLength);
            }
        }

        private IEnumerator MoveHorizontal()
        {
            var forward = true;
            while (true)
            {
                // forward is flipped before use, so the first leg goes to FieldSizeX.y, the next
                // to FieldSizeX.x, and so on.
                forward = !forward;
                var finalX = forward ? _spawnZoneBB.FieldSizeX.x : _spawnZoneBB.FieldSizeX.y;
                var finalPosition = new Vector2(finalX, transform.position.y);
                yield return MoveTo(finalPosition);
                yield return null;
            }
        }

        private IEnumerator MoveVertical()
        {
            var forward = true;
            while (true)
            {
                forward = !forward;
                var finalY = forward ? _spawnZoneBB.FieldSizeY.x : _spawnZoneBB.FieldSizeY.y;
                var finalPosition = new Vector2(transform.position.x, finalY);
                yield return MoveTo(finalPosition);
                yield return null;
            }
        }

        private IEnumerator MoveBothAxis()
        {
            var forward = true;
            var startX = transform.position.x;
            var startY = transform.position.y;
            // The far point is drawn once per run, so the basket shuttles between where it started
            // and that one point. The first leg targets the start itself and ends at once.
            var finalX = Random.Range(_spawnZoneBB.FieldSizeX.x, _spawnZoneBB.FieldSizeX.y);
            var finalY = Random.Range(_spawnZoneBB.FieldSizeY.x, _spawnZoneBB.FieldSizeY.y);
            while (true)
            {
                forward = !forward;
                var x = forward ? finalX : startX;
                var y = forward ? finalY : startY;

                var finalPosition = new Vector2(x, y);
                yield return MoveTo(finalPosition);
                yield return null;
            }
        }

        private IEnumerator MoveToStartPosition()
        {
            // Stopping any running movement first keeps it from competing with this return trip
            // over transform.position.
            if (_moveVerticalCoroutine.IsNullOrDefault() == false)
                StopCoroutine(_moveVerticalCoroutine);
            if (_moveHorizontalCoroutine.IsNullOrDefault() == false)
                StopCoroutine(_moveHorizontalCoroutine);
            if (_moveBothAxisCoroutine.IsNullOrDefault() == false)
                StopCoroutine(_moveBothAxisCoroutine);

            yield return MoveTo(_spawnZoneBB.ObjectPosition);
            // GameManagerBB listens for this message to time the tutorial trajectory.
            MessageExtensions.Publish(default(MovedToStartPositionBasketMessage));
            SelectMovement();
        }

        private IEnumerator MoveTo(Vector2 target)
        {
            // MoveTowards never overshoots, and the loop stops within 0.01 units. Example: at
            // speed 1 and 60 frames per second each step is about 0.017, so 2 units take about 120
            // frames. With Time.timeScale 0, deltaTime is 0 and the basket holds still.
            while (Vector2.Distance(transform.position, target) > 0.01f)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, _moveSpeed * Time.deltaTime);
                yield return null;
            }
        }

        private void StartTracking()
        {
            EnableSecondCheck(false);
            _isScoreChanged = false;
            _ballTrackingCoroutine = StartCoroutine(Tracking());
        }

        private void StopTracking()
        {
            if (_ballTrackingCoroutine.IsNullOrDefault() == false)
                StopCoroutine(_ballTrackingCoroutine);
            // Reporting before the return trip means GameplayBB still reads the move type that was
            // active during this throw.
            CheckBallHit();
            StartCoroutine(MoveToStartPosition());
        }

        /// <summary>
        /// Each frame until the ball has passed the top check, only the top check is live while the
        /// ball is above it and only the left check while below, so entering from below counts as a
        /// miss.
        /// </summary>
        private IEnumerator Tracking()
        {
            // Without a ball instance the loop is skipped, and the top and left checks stay as
            // StartTracking set them.
            if (BallBB.Instance.IsNullOrDefault())
            {
                yield break;
            }
            var ball = BallBB.Instance;

            while (!_botCheck.enabled)
            {
                var isBallAboveTop = (ball.transform.position.y > _topCheck.transform.position.y);
                _topCheck.enabled = isBallAboveTop;
                _leftCheck.enabled = !isBallAboveTop;
                yield return null;
            }
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            if (_gameplay.IsNullOrDefault())
            {
                // Fills an empty reference with the first GameplayBB found.
                _gameplay = FindObjectOfType<GameplayBB>();
            }
        }

        public enum MoveType
        {
            Static,
            DynamicVertical,
            DynamicHorizontal,
            DynamicBothAxis
        }
    }
}
