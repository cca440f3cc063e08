/*
 * One blank letter of a word, filled by scrolling through letter choices. Init gathers the word's
 * possible characters plus the correct one, shuffles them and wires the up and down buttons. Each
 * scroll shows the next letter, wrapping at both ends. It then publishes messages so the owning
 * MakeWordItem can count correct blanks and rebuild the shown word, and so any hint is removed.
 * LockButtons takes the scroll buttons away once the word is complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA;
using WELVIZA.Architecture;
using WELVIZA.Messages;
using SolroLix.Extensions;

public class MakeWordBlank : BaseMonoBehaviour
{
    [SerializeField]
    private List<char> _possibleLetters = new List<char>();
    
    [SerializeField] 
    private MakeWordItem _word;
    
    [SerializeField]
    private TMP_Text _currentChar;

    [SerializeField]
    private Button _upButton;
    
    [SerializeField]
    private Button _downButton;

    [SerializeField]
    private char _correctLetter;

    private List<Button> _buttons = new List<Button>();

    private int _currentCharIndex;
    private bool _isCorrect;

    public List<Button> Buttons => _buttons;

    public void Init(Words wordStructure, char correct, MakeWordItem wordItem)
    {
        _word = wordItem;
        _possibleLetters.Clear();
        _possibleLetters.AddRange(wordStructure.possibleCharacters);
        // The correct letter is appended, so it is among the choices even when possibleCharacters
        // lacks it; duplicates are kept.
        _possibleLetters.Add(correct);
        ShuffleLetters(_possibleLetters);
        _correctLetter = correct;

        SetScrollButtons();
    }

    private void ShuffleLetters(List<char> list)
    {
        System.Random rnd = new System.Random();
        // Sorting by a random key per item gives a shuffled copy, which replaces the field.
        _possibleLetters = list.OrderBy(item => rnd.Next()).ToList();
    }

    private void SetScrollButtons()
    {
        _upButton.onClick.AddListener(ScrollUp);
        _downButton.onClick.AddListener(ScrollDown);
        
        _buttons.Add(_upButton);
        _buttons.Add(_downButton);
    }
    
    private void ScrollUp() => ScrollLetters(true);

    private void ScrollDown() => ScrollLetters(false);

    private void ScrollLetters(bool isUp)
    {
        if (isUp)
        {
            // Wraps forward: with 4 letters, index 3 goes to 0, otherwise the index grows by one.
            // No letter is shown before the first scroll, so the first up press shows index 1.
            _currentCharIndex = _currentCharIndex == _possibleLetters.Count - 1 ? _currentCharIndex = 0 : ++_currentCharIndex;
        }
        else
        {
            // Wraps backward: from 0 it goes to the last index, 3 with 4 letters.
            _currentCharIndex = _currentCharIndex == 0 ? _currentCharIndex = _possibleLetters.Count - 1 : --_currentCharIndex;
        }

        _currentChar.text = _possibleLetters[_currentCharIndex].ToString();

        CheckIfLetterIsCorrect();
        new ChangedLetterMessage(_word).Publish();
        default(DestroyHintMessage).Publish();
    }

    /// <summary>
    /// Publishes true each time the shown letter is correct, and false only when the letter moves
    /// off the correct one. Moving from one wrong letter to another sends nothing.
    /// </summary>
    private bool CheckIfLetterIsCorrect()
    {
        if (_correctLetter.ToString() == _currentChar.text)
        {
            new FoundCorrectLetterMessage(true, _word).Publish();
            _isCorrect = true;
            return true;
        }

        if (_isCorrect)
        {
            new FoundCorrectLetterMessage(false, _word).Publish();
            _isCorrect = false;
            return false;
        }

        return _isCorrect;
    }

    /// <summary>
    /// Also removes both buttons from Buttons, the list a hint listens on, and hides the blank's
    /// background image if it has one.
    /// </summary>
    public void LockButtons()
    {
        _upButton.onClick.RemoveListener(ScrollUp);
        _upButton.gameObject.SetActive(false);
        _downButton.onClick.RemoveListener(ScrollDown);
        _downButton.gameObject.SetActive(false);
        
        _buttons.Remove(_upButton);
        _buttons.Remove(_downButton);

        if (TryGetComponent(out Image image))
        {
            image.enabled = false;
        }
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        if (_currentChar.IsNullOrDefault())
        {
            _currentChar = GetComponentInChildren<TMP_Text>();
        }
    }
}
