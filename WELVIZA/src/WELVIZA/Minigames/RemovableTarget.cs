/*
 * Moves a shooting target along a list of inspector points at a fixed speed, either back and forth
 * or round a loop. Start first moves the target and every point onto its ShootingGallerySpawnPoint
 * parent, then shifts the path so that point 0 sits on the target. Update steps toward the next
 * point each frame. With fewer than two points, the target stays still.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVIZA.Minigames
{
    public class RemovableTarget : Target
    {
        private bool _isMovingForward = true;
        /// <summary>
        /// This starts at 1 because the path is shifted so that point 0 is the start position.
        /// </summary>
        private int _nextPositionIndex = 1;

        [Header("Logic of the movement")] [SerializeField]
        private List<Vector3> _positions;

        /// <summary>
        /// Speed is in world units per second and is scaled by Time.deltaTime.
        /// </summary>
        [SerializeField] private float _speed;
        [SerializeField] private bool _isMovingToOneSide;
        private ShootingGallerySpawnPoint _parent;

        private void Start()
        {
            if (_positions.Count < 2)
            {
                return;
            }

            _parent = transform.parent != null ? transform.parent.gameObject.GetComponent<ShootingGallerySpawnPoint>() : null;

            SetStartPositionOffset();
            UpdateStartPosition();
        }

        private void Update()
        {
            if (_positions.Count < 2)
            {
                return;
            }

            // MoveTowards returns the target point itself once it is within one step, so this
            // equality is reached.
            if (transform.position == _positions[_nextPositionIndex])
            {
                UpdateNextPositionIndex();
            }

            Vector3 targetPosition = _positions[_nextPositionIndex];
            float distanceToMove = _speed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, distanceToMove);
        }

        private void UpdateNextPositionIndex()
        {
            if (_isMovingToOneSide)
            {
                // In loop mode the path wraps to point 0 after the last point. With 3 points, the
                // targets run 1, 2, 0, 1 and so on.
                if (_nextPositionIndex == _positions.Count - 1)
                {
                    _nextPositionIndex = 0;
                }
                else
                {
                    _nextPositionIndex++;
                }
            }
            else
            {
                // In ping-pong mode the direction flips at either end. With 3 points, the targets
                // run 1, 2, 1, 0, 1 and so on.
                if (_nextPositionIndex == _positions.Count - 1)
                {
                    _isMovingForward = false;
                }
                else if (_nextPositionIndex == 0)
                {
                    _isMovingForward = true;
                }

                _nextPositionIndex += _isMovingForward ? 1 : -1;
            }
        }

        private void SetStartPositionOffset()
        {
            if (_parent == null)
            {
                return;
            }
            
            if (_parent.transform.position == transform.position)
            {
                return;
            }

            Vector3 targetPosition = transform.position;
            Vector3 parentPosition = _parent.transform.position;
            // Moves the target onto the parent. Example: parent (2,3,5), target (1,1,0) gives
            // offset (1,2,5).
            Vector3 offset = new Vector3(parentPosition.x - targetPosition.x, parentPosition.y - targetPosition.y,parentPosition.z - targetPosition.z);

            // The target and every path point move by the same offset, so the path keeps its shape
            // around the spawn point.
            transform.position += offset;

            for (int i = 0; i < _positions.Count; i++)
            {
                _positions[i] += offset;
            }
        }

        private void UpdateStartPosition()
        {
            if (_positions.Count == 0)
            {
                // This branch is reached from editor validation. The single point it adds still
                // leaves Start and Update idle, since both need two points.
                _positions.Add(transform.position);
                return;
            }

            if (_positions[0] != transform.position)
            {
                Vector3 currentPosition = transform.position;
                Vector3 startPosition = _positions[0];
                // Only x and y are shifted, so the path points keep their own z. Example: a target
                // at (2,1,0) with a first point at (0,0,4) gives offset (2,1,0), and the first
                // point becomes (2,1,4).
                Vector3 offset = new Vector3(currentPosition.x - startPosition.x, currentPosition.y - startPosition.y, 0);

                for (int i = 0;  i < _positions.Count; ++i)
                {
                    _positions[i] += offset;
                }

            }
        }

        private void OnDrawGizmos()
        {
            if (_positions.Count < 2)
            {
                return;
            }

            for (int i = 0; i < _positions.Count; i++)
            {
                Vector3 start = _positions[i];
                Vector3 end;

                if (i == _positions.Count - 1)
                {
                    // In ping-pong mode the last point draws a zero-length line to itself, so only
                    // loop mode shows a closed path.
                    end = _isMovingToOneSide ? _positions[0] : start;
                }
                else
                {
                    end = _positions[i + 1];
                }

                Gizmos.color = Color.blue;
                Gizmos.DrawLine(start, end);
                Gizmos.DrawSphere(start, 0.1f);
            }
        }
        
        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();
            // Re-anchors the path to the target whenever inspector values change.
            UpdateStartPosition();
        }
    }
}
