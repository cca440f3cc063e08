using UnityEngine;
using WELVIZA.Helper;

/// <summary>
/// Task prototype of finding the hidden objects with the same id, with optional helper speeches
/// and hints after a random inactivity time.
/// </summary>
public class HiddenObjectsTaskPrototype : TaskPrototype
{
    [SerializeField] private int _hiddenObjectId;
    [SerializeField] private HelperSpeechSO _startSpeech;
    [SerializeField] private HelperSpeechSO _endSpeech;
    [SerializeField] private float _minTimeForHelp = 10f;
    [SerializeField] private float _maxTimeForHelp = 20f;
    [SerializeField] private bool _helpWithFirstItem;

    public int HiddenObjectId => _hiddenObjectId;
    public HelperSpeechSO GetStartSpeech => _startSpeech;
    public HelperSpeechSO GetEndSpeech => _endSpeech;
    public float MinTimeForHelp => _minTimeForHelp;
    public float MaxTimeForHelp => _maxTimeForHelp;
    public bool HelpWithFirstItem => _helpWithFirstItem;
}
