/*
 * Mini-game asset adding five helper phrases: intro, game started, spoon, false and complete. It
 * also adds a float time tied to the spoon phrase. All of these are serialized fields exposed
 * through read-only properties.
 */
using UnityEngine;
using WELVIZA.Helper;
using WELVIZA.Minigames;

public class OtherMiniGamePrototype : MiniGamePrototype
{
    [SerializeField]
    protected HelperSpeechSO _introPhrase;
    [SerializeField]
    protected HelperSpeechSO _gameStartedPhrase;
    [SerializeField]
    protected HelperSpeechSO _spoonPhrase;
    [SerializeField]
    protected HelperSpeechSO _falsePhrase;
    [SerializeField]
    protected HelperSpeechSO _completePhrase;
    /// <summary>
    /// Defaults to zero when left unset in the inspector.
    /// </summary>
    [SerializeField]
    protected float _timeToSpoonPhrase;

    public HelperSpeechSO IntroPhrase { get => _introPhrase; }
    public HelperSpeechSO GameStartedPhrase { get => _gameStartedPhrase; }
    public HelperSpeechSO SpoonPhrase { get => _spoonPhrase; }
    public HelperSpeechSO FalsePhrase { get => _falsePhrase; }
    public HelperSpeechSO CompletePhrase { get => _completePhrase; }
    public float TimeToSpoonPhrase {  get => _timeToSpoonPhrase; }
}
