/*
 * Writes a ProgressBar's current value, end and start into a TMP text through a format string.
 */
namespace WELVIZA.UiElements
{
    using TMPro;
    using UnityEngine;

    public class ProgressBarObserverText : MonoBehaviour
    {
        [SerializeField] private ProgressBar _progressBar;
        [SerializeField] private TMP_Text _progressText;

        [Tooltip("Set string format to output values. 0 - current value, 1 - Max value, 2 - Min value")]
        [SerializeField] private string _textFormat = "{0}/{1}";

        private void Awake()
        {
            if (_progressBar == null)
            {
                enabled = false;
                return;
            }

            _progressBar.onChanged += OnChanged;
            // Fills the text at once. The argument is ignored because the text is read from the
            // bar, so with Value 3, End 5 and "{0}/{1}" it reads "3/5".
            OnChanged(0);
        }

        private void OnChanged(float value)
        {
            _progressText.text = string.Format(_textFormat, _progressBar.Value, _progressBar.EndValue, _progressBar.StartValue);
        }
    }
}
