/*
 * Runs a coloring-book mini game: color buttons set the current number, and a clicked fragment is
 * filled only when its number matches, otherwise a wrong-answer speech plays. Init takes a delay
 * from a ColoringBookPrototype, signals that the game started and opens the continue button once
 * the delay has passed. The editor validation fills both lists from child objects when they are
 * empty.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ColoringBookManager : MiniGameManagerExtended
{
    [Header("Auto-fill fields")]
    [SerializeField] private List<ColoringFragment> _fragments = new List<ColoringFragment>();
    [SerializeField] private List<ColoringButton> _colorButtons = new List<ColoringButton>();
    
    /// <summary>
    /// Holds -1 until a color button reports a number.
    /// </summary>
    public int _currentNumber = -1;

    private YieldInstruction _timeUntilSkipButtonOpens;

    private void Awake()
    {
        foreach (var fragment in _fragments)
        {
            fragment.onClickFragment += ClickFragment;
        }

        foreach (var colorButton in _colorButtons)
        {
            colorButton.onClickNewColor += SetCurrentNumber;
        }
    }

    protected override void Init(MiniGamePrototype miniGamePrototype)
    {
        base.Init(miniGamePrototype);

        // With any other prototype type only the warning is logged, so neither the start event nor
        // the skip timer runs.
        if (miniGamePrototype is not ColoringBookPrototype coloringBookPrototype)
        {
            Debug.LogWarning(
                $"MiniGamePrototype ({miniGamePrototype.name}, {miniGamePrototype.Id}) is not ColoringBookPrototype. Check TaskMiniGame!");
            return;
        }

        // The wait object is built once here and then yielded by the coroutine.
        _timeUntilSkipButtonOpens = new WaitForSeconds(coloringBookPrototype.GetTimeUntilSkipButtonOpens);

        OnGameStarted?.Invoke();

        StartCoroutine(TimeUntilSkipButtonOpensRoutine());
    }

    private IEnumerator TimeUntilSkipButtonOpensRoutine()
    {
        yield return _timeUntilSkipButtonOpens;
        
        OpenContinueButton();
    }

    private void SetCurrentNumber(int newNumber)
    {
        _currentNumber = newNumber;
    }

    private void ClickFragment(ColoringFragment fragment)
    {
        if (_currentNumber != fragment.GetNumber())
        {
            WrongSpeech();
            return;
        }
        
        // Showing the fragment and turning off its collider keeps a filled fragment from being
        // clicked again.
        fragment.SetVisible(true, 0.5f);
        fragment.TurnOffCollider();
        // The game is complete once only wrong fragments are left in the list.
        _fragments.Remove(fragment);
        // TrueForAll is true on an empty list, so with no wrong fragments the last correct click
        // completes the game.
        if (_fragments.TrueForAll(item => item.IsWrongFragment()))
        {
            OnGameCompleted?.Invoke();
        }
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        
        // Lists are filled only when empty, so entries set by hand in the inspector are kept.
        if (_fragments.Count == 0)
        {
            _fragments.AddRange(GetComponentsInChildren<ColoringFragment>());
        }

        if (_colorButtons.Count == 0)
        {
            _colorButtons.AddRange(GetComponentsInChildren<ColoringButton>());
        }
    }
}
