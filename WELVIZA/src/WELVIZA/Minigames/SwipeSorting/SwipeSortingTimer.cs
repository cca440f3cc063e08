/*
 * Counts a minigame clock down once per frame and shows it as mm:ss. InitTimer cancels any running
 * countdown and sets the starting seconds, and StartTimer launches the per-frame coroutine. Every
 * write through GameTime refreshes the label. When the time reaches zero, OnTimerEnd subscribers
 * are called and the coroutine ends.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace WELVIZA.Minigames.SwipeSorting
{
    public class SwipeSortingTimer : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _timerText;
        public UnityAction OnTimerEnd;
        Coroutine _timerCor;
        float _gameTime;
        [HideInInspector]
        public float GameTime
        {
            get => _gameTime;
            set
            {
                _gameTime = value;
                if (_timerText != null)
                {
                    _timerText.text = ConvertSecondsToUITime(_gameTime);
                }
            }
        }

        public void InitTimer(float time)
        {
            StopTimer();
            GameTime = time;
        }

        public void StartTimer()
        {
            // Stops a second coroutine from starting, which would subtract deltaTime twice per
            // frame.
            if (_timerCor != null)
                return;

            _timerCor = StartCoroutine(Timer());
        }

        public void StopTimer()
        {
            if (_timerCor == null)
                return;

            StopCoroutine(_timerCor);
            // Clearing the handle lets StartTimer begin a new countdown.
            _timerCor = null;
        }

        IEnumerator Timer()
        {
            while (_gameTime > 0)
            {
                // Goes through the setter so the label updates every frame; the last step can
                // leave the value slightly below zero.
                GameTime -= Time.deltaTime;
                yield return null;
            }
            OnTimerEnd?.Invoke();
        }

        string ConvertSecondsToUITime(float seconds)
        {
            // The casts truncate, so 125.7 seconds gives 2 minutes and 5 seconds, shown as
            // "02:05".
            int minutes = (int)seconds / 60;
            string minute;
            if (minutes < 10)
            {
                minute = "0" + minutes;
            }
            else
            {
                minute = minutes.ToString();
            }
            int rawSeconds = (int)seconds - (minutes * 60);
            string second;
            if (rawSeconds < 10)
            {
                second = "0" + rawSeconds;
            }
            else
            {
                second = rawSeconds.ToString();
            }

            return minute + ":" + second;
        }
    }
}
