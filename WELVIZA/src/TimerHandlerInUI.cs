using System;
using System.Collections;
using TMPro;
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Messages;

/// <summary>
/// Countdown in whole seconds shown in the UI; publishes TimerIsEndedMessage when it reaches zero.
/// </summary>
public class TimerHandlerInUI : BaseMonoBehaviour
{
    [SerializeField] protected TMP_Text _textTime;

    private YieldInstruction _second = new WaitForSeconds(1f);
    private Coroutine _timerRoutine;
    private int _timeInSec;

    /// <summary>
    /// Stops any running countdown and shows the new time; StartTimer runs it.
    /// </summary>
    public virtual void Init(int timeInSec)
    {
        StopTimer();
        _timeInSec = timeInSec;
        SetCounterTime();
    }

    public void StartTimer()
    {
        // Ignores repeat calls so only one countdown runs at a time, and a start with no time left, which has
        // ended already.
        if (_timerRoutine != null || _timeInSec <= 0)
        {
            return;
        }

        _timerRoutine = StartCoroutine(CountdownRoutine());
    }

    /// <summary>
    /// Pauses the countdown; StartTimer resumes it from the seconds left.
    /// </summary>
    public void StopTimer()
    {
        if (_timerRoutine == null)
        {
            return;
        }

        StopCoroutine(_timerRoutine);
        _timerRoutine = null;
    }

    /// <summary>
    /// Ends the countdown without TimerIsEndedMessage, leaving no time.
    /// </summary>
    public void FinishTimer()
    {
        StopTimer();
        _timeInSec = 0;
        SetCounterTime();
    }

    public int GetTimeInSec()
    {
        return _timeInSec;
    }

    protected virtual void SetCounterTime()
    {
        _textTime.text = TimeSpan.FromSeconds(_timeInSec).ToString(@"mm\:ss");
    }

    private IEnumerator CountdownRoutine()
    {
        while (_timeInSec > 0)
        {
            yield return _second;
            _timeInSec--;
            SetCounterTime();
        }

        _timerRoutine = null;
        new TimerIsEndedMessage().Publish();
    }
}
