/*
 * Mirrors the progress fraction of a ProgressBar onto a UI Slider, and disables itself in Awake
 * when no bar is set.
 */
namespace WELVIZA.UiElements
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Slider))]
    public class ProgressBarObserverSlider : MonoBehaviour
    {
        [SerializeField] private ProgressBar _progressBar;
        [SerializeField] private Slider _slider;

        private void Awake()
        {
            if (_progressBar == null)
            {
                enabled = false;
                return;
            }

            _progressBar.onChanged += OnChanged;
        }


        private void OnChanged(float value)
        {
            // The slider takes the raw fraction, and nothing is set before the bar's first change.
            _slider.value = value;
        }
    }
}
