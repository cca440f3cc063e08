/*
 * Holds the egg-catching settings set in the inspector and exposes each one through a read-only
 * property; the class has no logic of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Helper;

/// <summary>
/// Egg-catching settings: phrases, spawn pace, garbage share, pot speed, falling item sprites,
/// catches to win and the impact sounds.
/// </summary>
public class EggCatchingMiniGamePrototype : MiniGamePrototype
{
    [SerializeField] private HelperSpeechSO _introPhrase;
    [SerializeField] private HelperSpeechSO _completePhrase;

    [SerializeField] private float _spawnDelay;
    [Tooltip("Percent of garbage items")]
    [SerializeField, Range(0, 100)] private float _garbageProbability;
    [SerializeField] private float _potSpeed;

    /// <summary>
    /// Both sprite lists start empty rather than null, so a new asset has no items to drop.
    /// </summary>
    [SerializeField] private List<Sprite> _targetItems = new List<Sprite>();
    [SerializeField] private List<Sprite> _garbageItems = new List<Sprite>();
    [SerializeField] private int _targetCount;
    [SerializeField] private Sprite _targetIcon;

    [Header("Sounds")]
    [SerializeField] private AudioClip _rightElementCollect;
    [SerializeField] private AudioClip _rightElementDestroy;
    [SerializeField] private AudioClip _wrongElementCollect;
    [SerializeField] private AudioClip _wrongElementDestroy;

    public HelperSpeechSO IntroPhrase => _introPhrase;
    public HelperSpeechSO CompletePhrase => _completePhrase;
    public float SpawnDelay => _spawnDelay;
    /// <summary>
    /// Returns the raw 0–100 percent, not a 0–1 fraction.
    /// </summary>
    public float GarbageProbability => _garbageProbability;
    public float PotSpeed => _potSpeed;
    public List<Sprite> TargetItems => _targetItems;
    public List<Sprite> GarbageItems => _garbageItems;
    public int TargetCount => _targetCount;
    public Sprite TargetIcon => _targetIcon;
    public AudioClip RightElementCollect => _rightElementCollect;
    public AudioClip RightElementDestroy => _rightElementDestroy;
    public AudioClip WrongElementCollect => _wrongElementCollect;
    public AudioClip WrongElementDestroy => _wrongElementDestroy;
}
