using UnityEngine;
using WELVIZA.Sounds;
using SolroLix.Extensions;

namespace WELVIZA.Minigames.EggCatching
{
    /// <summary>
    /// Egg-catching sounds: one clip per impact type, taken from the started prototype.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager Instance { get; private set; }

        /// <summary>
        /// Indexed by ImpactType.
        /// </summary>
        private AudioClip[] _clips;

        private void Awake()
        {
            Instance = this;
        }

        public void Init(AudioClip rightElementCollect, AudioClip rightElementDestroy, AudioClip wrongElementCollect, AudioClip wrongElementDestroy)
        {
            _clips = new[] { rightElementCollect, rightElementDestroy, wrongElementCollect, wrongElementDestroy };
        }

        /// <summary>
        /// An unassigned clip is skipped, and nothing plays when no ISoundManager instance exists.
        /// </summary>
        public void PlaySound(ImpactType type)
        {
            var clip = _clips[(int)type];
            if (clip.IsNullOrDefault())
                return;

            ISoundManager.Instance?.PlayOneShot(clip, SoundType.Effects);
        }
    }
}
