/*
 * Runs a find-the-differences round. On Awake it subscribes to the click event of the fragments in
 * each difference and of every wrong fragment among its children, then shows how many differences
 * are left. A tap on a wrong fragment plays the wrong speech. A tap on a difference fragment
 * reveals both halves, drops that difference and updates the counter, and the game completes when
 * the list is empty. Init also starts a coroutine that opens the continue button after the
 * prototype's delay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using WELVIZA.Architecture;

#pragma warning disable 0649
public class FindDifferencesManager : MiniGameManagerExtended
{
    [SerializeField] private List<Difference> _differences = new List<Difference>();

    [SerializeField]
    private TMP_Text _remainingDifferencesText;

    private YieldInstruction _timeUntilSkipButtonOpens;

    private void Awake()
    {
        List<ColoringFragment> fragmentsList = new List<ColoringFragment>();
        foreach (var difference in _differences)
        {
            fragmentsList.AddRange(difference.GetFragments());
        }
        // The wrong fragments belong to no difference: they are heard too, so a tap on one gets the wrong speech.
        fragmentsList.AddRange(GetComponentsInChildren<ColoringFragment>(true).Where(fragment => fragment.IsWrongFragment()));

        foreach (var fragment in fragmentsList)
        {
            fragment.onClickFragment += ClickFragment;
        }

        _remainingDifferencesText.text = _differences.Count.ToString();
    }

    protected override void Init(MiniGamePrototype miniGamePrototype)
    {
        base.Init(miniGamePrototype);
        
        // With a prototype of another type the skip timer never starts, so this manager does not
        // open the continue button.
        if (miniGamePrototype is not ColoringBookPrototype prototype)
        {
            Debug.LogWarning($"MiniGamePrototype ({miniGamePrototype.name}, {miniGamePrototype.Id}) is not {nameof(ColoringBookPrototype)}. Check TaskMiniGame!");
            return;
        }
        _timeUntilSkipButtonOpens = new WaitForSeconds(prototype.GetTimeUntilSkipButtonOpens);
        StartCoroutine(TimeUntilSkipButtonOpensRoutine());
    }

    private void ClickFragment(ColoringFragment fragment)
    {
        if (fragment.IsWrongFragment())
        {
            PlayNotifierSpeech(_wrongSpeech);
            return;
        }
        foreach (var diff in _differences)
        {
            if (diff.IsCurrentFragment(fragment))
            {
                diff.SetVisible();
                // Removing from the list inside the foreach works only because the loop breaks at
                // once; going on with the next iteration after Remove would throw.
                _differences.Remove(diff);
                break;
            }
        }
        // A tap on a fragment whose difference was already found matches nothing, so the count
        // stays the same.
        _remainingDifferencesText.text = _differences.Count.ToString();
        if (_differences.Count == 0)
        {
            OnGameCompleted?.Invoke();
        }
    }

    private IEnumerator TimeUntilSkipButtonOpensRoutine()
    {
        yield return _timeUntilSkipButtonOpens;
        OpenContinueButton();
    }
}
