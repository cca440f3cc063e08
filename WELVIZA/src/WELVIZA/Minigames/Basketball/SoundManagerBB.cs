/*
 * Plays the basketball mini game's sound effects. Each public method passes one clip set in the
 * inspector to PlaySound, which hands it to the shared ISoundManager as an effect. One instance
 * registers itself in the static Instance field for other code to reach.
 */
using UnityEngine;
using WELVIZA.Sounds;
using SolroLix.Extensions;

namespace WELVIZA.Minigames.Basketball
{
    public class SoundManagerBB : MonoBehaviour
    {
        public static SoundManagerBB Instance;

        [SerializeField] private AudioClip _ballSpawn;
        [SerializeField] private AudioClip _ballThrow;
        [SerializeField] private AudioClip _ballHitOther;
        [SerializeField] private AudioClip _ballHitRing;
        [SerializeField] private AudioClip _successfulAttempt;
        [SerializeField] private AudioClip _unsuccessfulAttempt;
        [SerializeField] private AudioClip _gameEnd;

        public void Start()
        {
            // The first instance to run Start keeps the slot and any later one destroys its own
            // GameObject; Instance stays null until some Start has run.
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        private static void PlaySound(AudioClip clip)
        {
            // An unassigned clip is skipped quietly, and so is the call when no ISoundManager
            // instance exists.
            if (clip.IsNullOrDefault())
            {
                return;
            }

            ISoundManager.Instance?.PlayOneShot(clip, SoundType.Effects);
        }

        public void PlayBallSpawnSound() => PlaySound(_ballSpawn);
        public void PlayBallThrowSound() => PlaySound(_ballThrow);
        public void PlayBallHitOtherSound() => PlaySound(_ballHitOther);
        public void PlayBallHitRingSound() => PlaySound(_ballHitRing);
        public void PlaySuccessfulAttemptSound() => PlaySound(_successfulAttempt);
        public void PlayUnsuccessfulAttemptSound() => PlaySound(_unsuccessfulAttempt);
        public void PlayGameEndSound() => PlaySound(_gameEnd);
    }
}
