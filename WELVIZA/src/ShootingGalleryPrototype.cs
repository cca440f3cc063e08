using UnityEngine;

/// <summary>
/// Settings for the shooting gallery: score to win, time limit, share of right targets and of
/// filled spawn points, and default hit sounds.
/// </summary>
public class ShootingGalleryPrototype : MiniGamePrototype
{
    [Space(10)]
    [Header("ShootingGallery settings")]
    public int scoreToWin;
    public int numberOfSecondsForTimer;

    [Range(0f, 1f)]
    public float percentageOfCorrectTargets;
    [Range(0f, 1f)]
    public float percentageOfFullnessOfSpawnPoints;

    [Tooltip("CutsceneSoundLibrary keys used when a target has no key of its own")]
    public string defaultRightHitAudioKey;
    public string defaultWrongHitAudioKey;
}
