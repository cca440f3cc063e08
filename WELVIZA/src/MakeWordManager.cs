/*
 * Builds one word row per entry in a MakeWordMiniGamePrototype and counts how many rows are
 * solved. Init instantiates the rows under _wordSpawnParent and copies them into _incorrectWords.
 * When a row locks it publishes FoundCorrectWordMessage, and the subscription made in OnEnable
 * routes that to RaiseCounter. RaiseCounter drops the row from the unsolved list, updates the
 * counter and, after the last row, plays the outro speech and opens the victory panel. StartHint
 * chooses its targets from _incorrectWords, and each DestroyHintMessage, which every blank scroll
 * publishes, closes the open hint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Messages;

#pragma warning disable 0649
public class MakeWordManager : MiniGameManagerExtended
{

    [SerializeField] 
    private List<MakeWordItem> _makeWordItems = new List<MakeWordItem>();

    [SerializeField] 
    private TMP_Text _wordCounterText;
    [SerializeField] 
    private Transform _wordSpawnParent;

    private List<MakeWordItem> _incorrectWords = new List<MakeWordItem>();

    private int _wordCount;

    private MakeWordMiniGamePrototype _prototype;

    private IDisposable[] _disposables;

    /// <summary>
    /// Raised once per solved word, before the unsolved list and the counter are updated.
    /// </summary>
    public UnityEvent FoundCorrectWordEvent;

    /// <summary>
    /// Subscriptions last only while enabled and are disposed in OnDisable.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        // Both subscriptions are kept in one array so OnDisable can release them together, and
        // each enable creates a fresh pair.
        _disposables = new[]
        {
            MessageUtility.Subscribe<FoundCorrectWordMessage>(OnMessage),
            MessageUtility.Subscribe<DestroyHintMessage>(OnMessage)
        };
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // The array is null if OnEnable never ran, and clearing it keeps a second OnDisable from
        // releasing the same subscriptions again.
        _disposables?.Dispose();
        _disposables = null;
    }

    private void OnMessage(FoundCorrectWordMessage message)
    {
        RaiseCounter(message.WordItem);
    }

    private void OnMessage(DestroyHintMessage message)
    {
        CloseHint();
    }

    protected override void Init(MiniGamePrototype miniGamePrototype)
    {
        base.Init(miniGamePrototype);
        // On a wrong prototype type nothing is built and _prototype stays unset, so later hints
        // and the outro speech have no data to read.
        if (miniGamePrototype is not MakeWordMiniGamePrototype prototype)
        {
            Debug.LogError($"We recieved {miniGamePrototype.name}, but it's not of {typeof(MakeWordMiniGamePrototype)} type");
            return;
        }

        _prototype = prototype;
        
        // Rows are spawned in the order of the prototype's Words list, so the on-screen order
        // follows that list.
        foreach (var wordStructure in _prototype.Words)
        {
            var wordScriptReference = Instantiate(_prototype.WordPrefab, _wordSpawnParent)
                .GetComponent<MakeWordItem>();
            _makeWordItems.Add(wordScriptReference);
            wordScriptReference.Init(_prototype, wordStructure);
        }

        // The counter shows found/total, for example "0/3" at start.
        _wordCounterText.text = $"{_wordCount}/{_makeWordItems.Count}";
        // ToList makes a separate copy, so removing solved rows here leaves _makeWordItems and the
        // total shown in the counter unchanged.
        _incorrectWords = _makeWordItems.ToList();
    }

    protected override IEnumerator StartHint()
    {
        yield return base.StartHint();
        // A hint targets a random unsolved word and a random blank within it.
        var randomWord = _incorrectWords[UnityEngine.Random.Range(0, _incorrectWords.Count)];
        var randomMakeWordBlank = randomWord.BlankScripts[UnityEngine.Random.Range(0, randomWord.BlankScripts.Count)];
        var hint = Instantiate(_prototype.HintPrefab).GetComponent<MakeWordHint>();
        System.Random rand = new System.Random();
        var up = randomMakeWordBlank.Buttons[rand.Next(0, 1)];
        hint.Initialize(up.transform, randomMakeWordBlank.Buttons);
        ActiveHint();
    }
    
    private void RaiseCounter(MakeWordItem item)
    {
        FoundCorrectWordEvent?.Invoke();
        _incorrectWords.Remove(item);
        _wordCount++;
        _wordCounterText.text = $"{_wordCount}/{_makeWordItems.Count}";
        // The total is fixed when Init runs, so with three rows the game finishes on the third
        // solved word.
        if (_wordCount == _makeWordItems.Count)
        {
            // speeches must contain at least two entries; index 1 is the victory line.
            PlayDialogSpeech(_prototype.speeches[OUTRO_SPEECH_INDEX].helperSpeech);
            OpenVictoryPanel();
        }
    }
}
