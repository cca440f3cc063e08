/*
 * A countdown driven by frames. Init stores the duration and resets the timer to stopped, and
 * Launch starts it only when the duration is positive. Update adds deltaTime and, once the maximum
 * is reached, either restarts the count or stops, then invokes OnTimedEnd.
 */
using System;
using UnityEngine;

public class Timer : MonoBehaviour
{
	private float _timeCount;

	private float _timeMax;
	
	private bool _autoReset;

	private bool _flagStop = true;

	public Action OnTimedEnd;

	public void Init(float time, bool autoReset)
	{
		_flagStop = true;
		_autoReset = autoReset; 
		_timeMax = time;
		_timeCount = 0;
	}

	public void Launch()
	{
		if (_timeMax > 0)
		{
			_flagStop = false;
		}
	}

	public void Stop()
	{
		_flagStop = true;
	}

	void Update()
	{
		if (_flagStop)
		{
			return;
		}
		
		_timeCount += Time.deltaTime;
		if (_timeCount >= _timeMax)
		{
			if (_autoReset)
			{
				// Any overshoot is dropped: with a maximum of 1 and a count of 1.02, the next
				// cycle starts from 0.
				_timeCount = 0;
			}
			else
			{
				_flagStop = true;
			}

			OnTimedEvent();
		}
	}
	void OnTimedEvent()
	{
		OnTimedEnd?.Invoke();
	}

	/// <summary>
	/// After a non-repeating timer stops, this can be slightly negative, for example 1 − 1.02 =
	/// −0.02.
	/// </summary>
	public float GetTimeInSecToEnd => _timeMax - _timeCount;

	public bool IsTimerRunning => !_flagStop;
}
