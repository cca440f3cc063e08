/*
 * Draws the predicted flight arc of a throw on a LineRenderer and reacts to ball events.
 * ShowTrajectory activates the object and samples the arc; a successful throw starts a coroutine
 * that trims the line point by point; a cancelled throw or a fall-out deactivates the object,
 * which also unsubscribes it through OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SolroLix.Extensions;

namespace WELVIZA.Minigames.Basketball
{
    public class TrajectoryRendererBB : WELVIZA.Architecture.BaseMonoBehaviour
    {
        private const int NUMBER_POINTS = 10;
        /// <summary>
        /// Seconds between samples, so the 10 points cover flight times 0 to 0.9 s.
        /// </summary>
        private const float TIME_COEFFICIENT = 0.1f;

        [SerializeField] protected LineRenderer _lineRenderer;

        private WaitForSeconds _delayBeforeRemoveTrajectoryPoint = new WaitForSeconds(0.1f);

        private void OnEnable()
        {
            // Removing before adding keeps each handler registered at most once on the static
            // events.
            Unsubscribe();
            Subscribe();
        }

        private void OnDisable()
        {
            Unsubscribe();
        }

        private void Start()
        {
            Hide();
        }

        private void Subscribe()
        {
            BallBB.OnThrowSuccess += ClearTrajectory;
            BallBB.OnThrowCancel += Hide;
            BallBB.OnFallOut += Hide;
        }

        private void Unsubscribe()
        {
            BallBB.OnThrowSuccess -= ClearTrajectory;
            BallBB.OnThrowCancel -= Hide;
            BallBB.OnFallOut -= Hide;
        }

        protected void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void ShowTrajectory(Vector3 origin, Vector3 speed)
        {
            gameObject.SetActive(true);

            Vector3[] points = new Vector3[NUMBER_POINTS];
            _lineRenderer.positionCount = points.Length;

            for (int i = 0; i < points.Length; i++)
            {
                float time = i * TIME_COEFFICIENT;
                // Constant-acceleration motion: for example, i = 3 gives t = 0.3, adding 0.3·speed
                // and 0.045·gravity (−0.44 on y under gravity of −9.81).
                points[i] = origin + speed * time + Physics.gravity * time * time / 2f;
            }

            _lineRenderer.SetPositions(points);
        }

        protected void ClearTrajectory()
        {
            StartCoroutine(RemovePoints());
        }

        private IEnumerator RemovePoints()
        {
            // Copies the current points, since LineRenderer returns them one index at a time.
            int pointCount = _lineRenderer.positionCount;
            List<Vector3> positions = new Vector3[pointCount].ToList();
            for (int i = 0; i < pointCount; i++)
            {
                positions[i] = _lineRenderer.GetPosition(i);
            }

            while (positions.Count > 0)
            {
                // Dropping index 0 shrinks the line from the origin end, one point every 0.1 s.
                positions.RemoveAt(0);
                _lineRenderer.SetPositions(positions.ToArray());
                yield return _delayBeforeRemoveTrajectoryPoint;
            }
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            // In the editor, an unset reference is filled from this object or its children.
            if (_lineRenderer.IsNullOrDefault())
            {
                _lineRenderer = GetComponentInChildren<LineRenderer>();
            }
        }
    }
}
