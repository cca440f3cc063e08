/*
 * Chooses where the target sprite starts. From the field size, its offset and the sprite's scaled
 * size it works out an X and a Y range for the sprite's centre that keep the sprite inside the
 * field. It picks a random point in that area on Awake and again each time the ball falls out. The
 * point is exposed through ObjectPosition and, when teleporting is on, written to the target's
 * local position.
 */
using UnityEngine;

namespace WELVIZA.Minigames.Basketball
{
    public class SpawnZoneBB : MonoBehaviour
    {
        [SerializeField] private Vector2 _fieldSize;
        [SerializeField] private Vector2 _fieldOffset;
        [SerializeField] private SpriteRenderer _target;
        [SerializeField] private Color _color = Color.green;
        [SerializeField] private bool _teleportToStartPosition = true;

        /// <summary>
        /// Each holds a (min, max) pair along one axis, not a width and height.
        /// </summary>
        private Vector2 _fieldSizeX;
        private Vector2 _fieldSizeY;
        private Vector2 _objectPosition;
        
        public Vector2 FieldSizeX
        {
            get => _fieldSizeX;
        }

        public Vector2 FieldSizeY
        {
            get => _fieldSizeY;
        }

        public Vector2 ObjectPosition
        {
            get => _objectPosition;
        }

        private void OnEnable()
        {
            BallBB.OnFallOut += SetStartPosition;
        }

        private void OnDisable()
        {
            BallBB.OnFallOut -= SetStartPosition;
        }

        private void Awake()
        {
            CalculateSpawnArea();
            SetStartPosition();
        }

        private void CalculateSpawnArea()
        {
            var sprite = _target.sprite;
            var scale = _target.transform.localScale;

            // Example: a field width of 10 and a sprite 1 wide at scale 2 leave (10 − 2) / 2 = 4;
            // with an offset x of 1 the X range becomes (−3, 5).
            float halfFieldDifferenceWidth = (_fieldSize.x - sprite.bounds.size.x * scale.x) / 2f;
            float halfFieldDifferenceHeight = (_fieldSize.y - sprite.bounds.size.y * scale.y) / 2f;

            _fieldSizeX = new Vector2(-halfFieldDifferenceWidth + _fieldOffset.x,
                halfFieldDifferenceWidth + _fieldOffset.x);
            _fieldSizeY = new Vector2(-halfFieldDifferenceHeight + _fieldOffset.y,
                halfFieldDifferenceHeight + _fieldOffset.y);
        }

        public void SetStartPosition(Vector3 position = default)
        {
            // A zero vector, whether passed or defaulted, means a random point, so the origin
            // itself can't be asked for; a given position loses its z when stored.
            if (position == default(Vector3))
            {
                _objectPosition = new Vector2(Random.Range(_fieldSizeX.x, _fieldSizeX.y),
                    Random.Range(_fieldSizeY.x, _fieldSizeY.y));
            }
            else
            {
                _objectPosition = position;
            }

            if (_teleportToStartPosition)
            {
                _target.transform.localPosition = _objectPosition;
            }
        }

        /// <summary>
        /// Gives the method a parameterless form that picks a random point.
        /// </summary>
        private void SetStartPosition() => SetStartPosition(default(Vector3));

        private void OnDrawGizmos()
        {
            Gizmos.color = _color;
            // Outlines the whole field at its offset, not the narrower range the sprite's centre
            // may take.
            Gizmos.DrawWireCube(_fieldOffset, _fieldSize);
        }
    }
}
