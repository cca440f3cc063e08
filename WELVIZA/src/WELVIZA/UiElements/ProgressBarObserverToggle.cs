/*
 * Turns a UI Toggle on when the observed ProgressBar reaches full progress.
 */
namespace WELVIZA.UiElements
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Toggle))]
    public class ProgressBarObserverToggle : MonoBehaviour
    {
        [SerializeField] private ProgressBar _progressBar;
        [SerializeField] private Toggle _toggle;

        private void Awake()
        {
            if (_progressBar == null)
            {
                enabled = false;
                return;
            }

            _progressBar.onChanged += OnChanged;
        }

        private void OnEnable()
        {
            OnChanged(0);
        }

        private void OnChanged(float value)
        {
            // Reads Progress from the bar rather than the argument, so the call from OnEnable also
            // refreshes it. A progress of 0.99 leaves the toggle off, and 1 or more turns it on.
            _toggle.isOn = _progressBar.Progress >= 1f;
        }
    }
}
