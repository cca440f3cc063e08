/*
 * Makes the object follow the mouse inside a rectangular field and tilt toward the way it is
 * moving. Each frame, Update first picks a tilt direction and then moves the object toward the
 * cursor's world position, which BorderedMousePosition clamps to the rectangle set by _fieldSize
 * and _fieldOffset. A change of direction restarts the RotatePawn coroutine, which eases the z
 * angle to the new tilt. Enabling hides the cursor, and disabling shows it again and moves the
 * object back to the position recorded in Start. An Egg entering the trigger fires one of two
 * animator triggers.
 */
using System;
using System.Collections;
using UnityEngine;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.Minigames.EggCatching
{
    /// <summary>
    /// Управление курицей: позиционирование, анимации, ограничения по полю.
    /// </summary>
    public class Control : BaseMonoBehaviour
    {
        #region FIELDS

        /// <summary>
        /// Animator trigger names; OnTriggerEnter2D picks one at random when an egg touches.
        /// </summary>
        private const string IMPACT_FIRST = "Impact1";
        private const string IMPACT_SECOND = "Impact2";

        /// <summary>
        /// Full width and height of the clamp rectangle, which is centred on _fieldOffset.
        /// </summary>
        [SerializeField]
        private Vector2 _fieldSize;
        [SerializeField]
        private Vector2 _fieldOffset;

        /// <summary>
        /// lerp speed
        /// </summary>
        [SerializeField]
        private float _lerp;
        [SerializeField]
        private UnityEngine.Camera _targetCamera;

        [SerializeField]
        private Animator _animator;

        /// <summary>
        /// Last chosen tilt; RotateToDirection compares against it so the coroutine restarts only
        /// when the direction changes.
        /// </summary>
        private Rotate _currentRotation = Rotate.Idle;

        /// <summary>
        /// One cached yield instruction reused by every RotatePawn iteration.
        /// </summary>
        private WaitForEndOfFrame _wait = new WaitForEndOfFrame();
        private Vector3 _startPosition;
        private Coroutine _pawnRotation;
        /// <summary>
        /// Tilt in degrees about z: Left gives +10, Right gives -10, Idle gives 0.
        /// </summary>
        private float _rotationAngle = 10f;
        private float _rotationTime = 0.5f;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Скорость передвижения курицы.
        /// </summary>
        public float Speed
        {
            get
            {
                return _lerp;
            }
            set
            {
                // Negative input is stored as its absolute value, so -3 becomes 3. Zero is kept
                // and stops movement.
                _lerp = (value > 0) ? value : Mathf.Abs(value);
            }
        }

        /// <summary>
        /// Позиция курицы.
        /// Ограничивается размерами поля.
        /// </summary>
        private Vector3 BorderedMousePosition
        {
            get
            {
                // Only x and y are clamped, and z is replaced by the object's own z. For example,
                // a field size of (10,6) with an offset of (1,0) limits x to [-4,6] and y to
                // [-3,3].
                var targetedPosition = _targetCamera.ScreenToWorldPoint(Input.mousePosition);
                float x = Mathf.Clamp(
                        targetedPosition.x,
                        -_fieldSize.x / 2 + _fieldOffset.x,
                        _fieldSize.x / 2 + _fieldOffset.x);
                float y = Mathf.Clamp(
                        targetedPosition.y,
                        -_fieldSize.y / 2 + _fieldOffset.y,
                        _fieldSize.y / 2 + _fieldOffset.y);

                return new Vector3(x, y, transform.position.z);
            }
        }

        #endregion

        #region UNITY EVENTS

        private void Start()
        {
            _startPosition = transform.position;
        }

        private void OnEnable()
        {
            // Stops coroutines left from before, such as the return move started in OnDisable, so
            // they don't fight the mouse-following in Update.
            StopAllCoroutines();
            Cursor.visible = false;
        }

        private void OnDisable()
        {
            Cursor.visible = true;
            StartCoroutine(MotionHelpers.MoveTo(transform, _startPosition));
        }

        private void Update()
        {
            // Direction is judged before this frame's move, from the current position to the
            // clamped target.
            RotateToDirection();
            // t = deltaTime·_lerp closes that fraction of the remaining gap each frame. With _lerp
            // 5 at 60 fps, t≈0.083, so motion slows as the object nears the cursor.
            transform.position = Vector3.Lerp(
                    transform.position,
                    BorderedMousePosition,
                    Time.deltaTime * _lerp);
        }

        private void RotateToDirection()
        {
            // Rounding to one decimal makes a dead zone. For example, 1.23 and 1.18 both round to
            // 1.2, giving Idle, so the tilt doesn't flicker while the object settles.
            var x = Math.Round(transform.position.x, 1);
            var pos = Math.Round(BorderedMousePosition.x, 1);

            Rotate targetDirection;

            if (x > pos)
            {
                targetDirection = Rotate.Left;
            }
            else if (x < pos)
            {
                targetDirection = Rotate.Right;
            }
            else
            {
                targetDirection = Rotate.Idle;
            }

            if (_currentRotation == targetDirection)
                return;

            _currentRotation = targetDirection;

            // Stops the old tilt so two coroutines never write the rotation at once.
            if (!_pawnRotation.IsNullOrDefault())
                StopCoroutine(_pawnRotation);

            _pawnRotation = StartCoroutine(RotatePawn());
        }

        private IEnumerator RotatePawn()
        {
            // Keeps the current x and y angles and sets only z.
            Quaternion targetRotation = _currentRotation switch
            {
                Rotate.Left => Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, _rotationAngle),
                Rotate.Right => Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, -_rotationAngle),
                Rotate.Idle => Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 0f),
                _ => Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 0f),
            };
            // The start rotation is captured once, so each step interpolates from a fixed start
            // instead of compounding.
            Quaternion currentRotation = Quaternion.Euler(transform.eulerAngles);

            var elapsedTime = 0f;
            while (elapsedTime < _rotationTime)
            {
                elapsedTime += Time.deltaTime;
                // elapsedTime/_rotationTime runs from 0 to 1 over 0.5 s. Quaternion.Lerp clamps t,
                // so the last step lands on the target.
                transform.rotation = Quaternion.Lerp(currentRotation, targetRotation, elapsedTime / _rotationTime / Time.timeScale);

                yield return _wait;
            }

        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(_fieldOffset, _fieldSize);
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Only colliders carrying an Egg component play the impact animation.
            if (!other.TryGetComponent(out Egg _))
            {
                return;
            }

            // Range(0,100) returns 0..99, so 51..99 picks Impact1 and 0..50 picks Impact2.
            _animator?.SetTrigger(UnityEngine.Random.Range(0, 100) > 50
                    ? IMPACT_FIRST 
                    : IMPACT_SECOND);
        }

        /// <summary>
        /// In the editor, fills a missing animator from the children and a missing camera from
        /// Camera.main.
        /// </summary>
        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            if (_animator.IsNullOrDefault())
                _animator = GetComponentInChildren<Animator>();
            if (_targetCamera.IsNullOrDefault())
                _targetCamera = UnityEngine.Camera.main;
        }

        #endregion

        private enum Rotate
        {
            Left,
            Right,
            Idle
        }
    }
}
