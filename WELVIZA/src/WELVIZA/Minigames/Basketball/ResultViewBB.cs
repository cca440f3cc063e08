/*
 * Shows basket results as a row of markers and a slider. At start every marker is shrunk to zero
 * and grown back, and the slider's maximum is set to the marker count. Each score event from the
 * basket marks the marker at _currentState as completed or failed and pops it up. It then advances
 * _currentState and, after a delay, animates the slider toward it. When a slider animation ends
 * with _currentState equal to that maximum, OnReachEndPoint is raised.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.Minigames.Basketball
{
    public class ResultViewBB : BaseMonoBehaviour
    {
        #region [Fields]

        [SerializeField] private List<ResultCheckPointBB> _checkPoints = new List<ResultCheckPointBB>();

        [SerializeField] private BasketBB _basket;
        [SerializeField] private Slider _slider;
        [SerializeField] private Transform _checkPointGroup;

        /// <summary>
        /// Used both as the length of each pop and slider animation and as the delay before the
        /// slider moves, so the slider starts after the marker's pop has had its time.
        /// </summary>
        private float _increaseTime = 0.35f;
        /// <summary>
        /// Count of score events handled so far; it indexes the next marker and is the value the
        /// slider moves toward.
        /// </summary>
        private int _currentState = 0;

        public UnityAction OnReachEndPoint;

        private WaitForEndOfFrame _wait = new WaitForEndOfFrame();

        #endregion

        #region [MonoBehaviour methods]

        private void OnEnable()
        {
            // Detaching first keeps ShowResult from being attached twice if OnEnable runs again;
            // removing a handler that is not attached does nothing.
            Unsubscribe();
            Subscribe();
        }

        private void OnDisable()
        {
            Unsubscribe();
        }

        private void Awake()
        {
            _slider.value = _currentState;
        }

        private void Start()
        {
            foreach (var point in _checkPoints) point.GetComponent<RectTransform>().localScale = Vector3.zero;

            StartCoroutine(InitialIncreasePointsSize());
            _slider.maxValue = _checkPoints.Count;
        }

        #endregion

        #region [Events]

        private void Subscribe()
        {
            _basket.OnScoreChanged += ShowResult;
        }

        private void Unsubscribe()
        {
            _basket.OnScoreChanged -= ShowResult;
        }

        #endregion

        #region [Methods]

        private void ShowResult(bool value)
        {
            // The marker lookup is guarded by the group's child count, not the list's; when it
            // fails the counter still advances.
            if (_checkPointGroup.childCount > _currentState)
            {
                var target = _checkPoints[_currentState];
                StartCoroutine(IncreasePointSize(target));
                target.StateChange(value ? ResultCheckPointBB.State.Completed : ResultCheckPointBB.State.Failed);
            }

            _currentState++;
            StartCoroutine(IncreaseSliderValue());
        }

        private IEnumerator InitialIncreasePointsSize()
        {
            // Yields each marker's growth coroutine as a nested step, so Unity grows the markers
            // one after another rather than together.
            return _checkPoints.Select(IncreasePointSize).GetEnumerator();
        }

        private IEnumerator IncreasePointSize(ResultCheckPointBB checkPoint)
        {
            float elapsedTime = 0f;
            var checkPointTransform = checkPoint.GetComponent<RectTransform>();

            while (elapsedTime < _increaseTime)
            {
                elapsedTime += Time.deltaTime;
                // At a time scale of 1, t runs from 0 to 1 over 0.35 s, so after 0.175 s the scale
                // is half; Lerp clamps any t above 1 to full size.
                checkPointTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one,
                    elapsedTime / _increaseTime / Time.timeScale);
                yield return _wait;
            }
        }

        private void ReachEndPoint()
        {
            // Checked at the end of every slider animation against the counter at that moment;
            // with 5 markers it passes when the fifth result's animation ends.
            if (_currentState != _slider.maxValue) return;

            OnReachEndPoint?.Invoke();
        }

        private IEnumerator IncreaseSliderValue()
        {
            float elapsedTime = 0f;
            // Read before the delay, so the slider eases from where it stood when this result
            // arrived, for example from 2 to 3.
            var startValue = _slider.value;

            yield return new WaitForSeconds(_increaseTime);

            while (elapsedTime < _increaseTime)
            {
                elapsedTime += Time.deltaTime;
                _slider.value = Mathf.Lerp(startValue, _currentState,
                    elapsedTime / _increaseTime / Time.timeScale);
                yield return _wait;
            }

            ReachEndPoint();
        }

        #endregion

        #region [OnEditorValidate method]

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            if (!_checkPointGroup.IsNullOrDefault())
                _checkPoints = _checkPointGroup.GetComponentsInChildren<ResultCheckPointBB>().ToList();

            if (_basket.IsNullOrDefault()) _basket = FindObjectOfType<BasketBB>();
        }

        #endregion
    }
}
