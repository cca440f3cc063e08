/*
 * Holds the make-word game's settings: the list of words, the prefabs for word rows, blanks, fixed
 * characters and hints, and the width given to space characters. MakeWordManager and MakeWordItem
 * read these through the read-only properties.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MakeWordMiniGamePrototype : MiniGamePrototype
{ 
    /// <summary>
    /// Each entry becomes one word row, and its blank numbers choose which letters become
    /// scrollable blanks.
    /// </summary>
    [SerializeField] 
    private List<Words> _words;

    [SerializeField] 
    private GameObject _wordPrefab;

    [SerializeField] 
    private GameObject _blankPrefab;

    [SerializeField] 
    private GameObject _characterPrefab;

    [SerializeField] 
    protected GameObject _hintPrefab;

    [SerializeField] 
    private float _customSpaceSize;
    
    public List<Words> Words => _words;
    public GameObject WordPrefab => _wordPrefab;
    public GameObject BlankPrefab => _blankPrefab;
    public GameObject CharacterPrefab => _characterPrefab;
    public GameObject HintPrefab => _hintPrefab;

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        foreach (var structure in _words)
        {
            // Blank numbers are 1-based, so a number equal to the word length is valid and only
            // larger ones are reported.
            if (structure.blankLettersNumbers.Any(num => num > structure.word.Length))
            {
                Debug.LogError($"The blank in the word {structure.word} is out of bounds for the word length, check {assetName} prototype");
            }
        }
    }

    /// <summary>
    /// MakeWordItem applies this horizontal size to a space character after it removes that
    /// character's ContentSizeFitter.
    /// </summary>
    public float CustomSpaceSize => _customSpaceSize;
}
