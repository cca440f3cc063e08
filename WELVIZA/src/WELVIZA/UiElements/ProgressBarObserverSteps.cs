/*
 * Shows a ProgressBar as a row of on/off markers cloned from a hidden template. CreateSteps builds
 * one marker per unit of the bar's range minus one, and OnChanged switches the markers by
 * progress. Building is retried on each change until the range allows at least one marker, and
 * OnDisable tears the markers down so they are built again.
 */
namespace WELVIZA.UiElements
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ProgressBarObserverSteps : MonoBehaviour
    {
        [SerializeField] private ProgressBar _progressBar;
        [SerializeField] private GameObject _stepPrefab;
        [SerializeField] private bool _onRightSide;
        [SerializeField] private List<ProgressBarStep> _steps = new List<ProgressBarStep>();

        private bool _isInitialized;

        private void Awake()
        {
            // The prefab serves as a template in the layout: it is hidden, and its clones go under
            // the same parent.
            _stepPrefab.SetActive(false);
            if (_progressBar == null)
            {
                enabled = false;
                return;
            }

            _progressBar.onChanged += OnChanged;
            CreateSteps();
        }

        private void CreateSteps()
        {
            // Division 5 gives 4 markers. Before the bar's Init, Division is 0 and the count is
            // negative, so nothing is built and _isInitialized stays false.
            var stepCount = _progressBar.Division - 1;
            if (stepCount > 0)
            {
                _isInitialized = true;
            }

            for (int i = 0; i < stepCount; i++)
            {
                var stepGo = Instantiate(_stepPrefab.gameObject, _stepPrefab.transform.parent);
                stepGo.SetActive(true);
                // Each clone needs children named ActiveState and InactiveState, otherwise Find
                // returns null and this line throws.
                var active = stepGo.transform.Find("ActiveState").gameObject;
                var inactive = stepGo.transform.Find("InactiveState").gameObject;
                var step = new ProgressBarStep(active, inactive);
                step.SetActive(false);
                _steps.Add(step);
            }
        }

        private void OnChanged(float value)
        {
            // Division 5 and progress 0.4 give 2. The right side shifts this to 3, which turns
            // markers 0 to 2 on, and the left side shifts it to 1, which turns only marker 0 on.
            var neededIndex = value * _progressBar.Division + (_onRightSide ? 1 : -1);

            if (!_isInitialized)
            {
                CreateSteps();
            }

            for (int i = 0; i < _steps.Count; i++)
            {
                _steps[i].SetActive(neededIndex > i);
            }
        }

        /// <summary>
        /// The markers go with the list, so the next change builds them anew.
        /// </summary>
        private void OnDisable()
        {
            foreach (var step in _steps)
            {
                step.Destroy();
            }
            _steps.Clear();
            _isInitialized = false;
        }
    }
    /// <summary>
    /// Pairs the two visuals of one marker and shows exactly one of them at a time.
    /// </summary>
    [System.Serializable]
    public class ProgressBarStep
    {
        private readonly GameObject _activeState;
        private readonly GameObject _inactiveState;

        public ProgressBarStep(GameObject activeState, GameObject inactiveState)
        {
            _activeState = activeState;
            _inactiveState = inactiveState;
        }

        public void SetActive(bool value)
        {
            _activeState.SetActive(value);
            _inactiveState.SetActive(!value);
        }

        /// <summary>
        /// Destroys the marker that holds both visuals.
        /// </summary>
        public void Destroy()
        {
            Object.Destroy(_activeState.transform.parent.gameObject);
        }

    }
}
