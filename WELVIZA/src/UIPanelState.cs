/*
 * Header of the word game. It shows the found-word count against the difficulty's total, shows the
 * difficulty name, and starts the UI timer with the difficulty's time limit. Init must run before
 * OnIncCountWord, which reads the stored difficulty.
 */
using TMPro;
using UnityEngine;
using WELVIZA.Architecture;

public class UIPanelState : BaseMonoBehaviour
{
	[SerializeField]
	TMP_Text _textCountWords;
	
	[SerializeField]
	TMP_Text _textDiff;
	
	[SerializeField]
	TimerHandlerInUI _timer;
	
	[SerializeField, HideInInspector]
	private string _templateCount = "{0}/{1}";
	
	int _countWords;
	
	FindWordsManager _manager;
	SODifficulty _difficulty;

	public TimerHandlerInUI Timer => _timer;

	public void Init(SODifficulty difficulty)
	{
		_difficulty = difficulty;
		_countWords = 0;
		_textCountWords.text = string.Format(_templateCount, 0, _difficulty.CountWords);
		_textDiff.text = _difficulty.Name;
		_timer.Init(difficulty.TimeInSec);
		_timer.StartTimer();
	}

	public void OnIncCountWord()
	{
		_countWords++;
		_textCountWords.text = string.Format(_templateCount, _countWords, _difficulty.CountWords);
	}

	protected override void OnEditorValidate()
	{
		base.OnEditorValidate();
		// Fills a missing timer reference from the children in the editor.
		if (_timer == null)
			_timer = GetComponentInChildren<TimerHandlerInUI>();
	}
}
