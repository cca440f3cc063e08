/*
 * Displays the quiz countdown as the seconds left and as an image fill that grows as time passes.
 */
using UnityEngine;
using UnityEngine.UI;
using SolroLix.Extensions;

namespace WELVIZA.Quiz
{
    public class QuizTimer : TimerHandlerInUI
    {
        [SerializeField] private Image _timerImage;

        private int _initTime;

        public override void Init(int timeInSec)
        {
            base.Init(timeInSec);

            _initTime = timeInSec;
        }

        protected override void SetCounterTime()
        {
            int timeLeft = GetTimeInSec();

            _textTime.text = timeLeft.ToString();
            // The fill is the elapsed fraction: with 15 seconds set and 5 left it is (15 - 5) /
            // 15, about 0.67.
            _timerImage.fillAmount = (float)(_initTime - timeLeft) / _initTime;
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            if (_timerImage.IsNullOrDefault())
            {
                _timerImage = gameObject.GetComponent<Image>();
            }
        }
    }
}
