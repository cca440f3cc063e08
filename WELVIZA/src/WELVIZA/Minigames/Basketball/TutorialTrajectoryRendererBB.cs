/*
 * Tutorial form of the trajectory renderer. Initialize takes a LineRenderer, colours it green and
 * returns this for chaining. Showing a trajectory also activates the object, a successful throw
 * clears the line and a ball falling out hides it.
 */
using UnityEngine;

namespace WELVIZA.Minigames.Basketball
{
    public class TutorialTrajectoryRendererBB : TrajectoryRendererBB
    {
        private readonly Color START_LINE_COLOR = Color.green;
        private readonly Color END_LINE_COLOR = Color.green;

        private const int NUMBER_POINTS = 10;
        private const float TIME_COEFFICIENT = 0.1f;

        public TutorialTrajectoryRendererBB Initialize(LineRenderer lineRenderer)
        {
            _lineRenderer = lineRenderer;
            _lineRenderer.startColor = START_LINE_COLOR;
            _lineRenderer.endColor = END_LINE_COLOR;

            return this;
        }

        private void OnEnable()
        {
            // Detaching first stops the handlers from being attached twice across re-enables.
            Unsubscribe();
            Subscribe();
        }

        private void OnDisable()
        {
            Unsubscribe();
        }

        private void Start()
        {
            gameObject.SetActive(true);
        }

        private void Subscribe()
        {
            BallBB.OnThrowSuccess += ClearTrajectory;
            BallBB.OnFallOut += Hide;
        }

        private void Unsubscribe()
        {
            BallBB.OnThrowSuccess -= ClearTrajectory;
            BallBB.OnFallOut -= Hide;
        }

        public override void ShowTrajectory(Vector3 origin, Vector3 speed)
        {
            base.ShowTrajectory(origin, speed);
            gameObject.SetActive(true);
        }

        public void ShowTrajectoryToTarget(Vector3 origin, Vector3 target)
        {
            float time = 1f;

            // Solves target = origin + v·t + g·t²/2 for v with t = 1 s; with origin at zero,
            // target (2, 0, 0) and gravity (0, −9.81, 0), v comes out as (2, 4.905, 0).
            var speed = (target - origin - Physics.gravity * time * time / 2f) / time;

            ShowTrajectory(origin, speed);
        }
    }
}
