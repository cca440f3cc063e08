/*
 * Abstract base for sound managers: holds the host GameObject and an AudioListener, plus the
 * static flag that gates AudioController's debug logging.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using SolroLix.Extensions;
using Object = UnityEngine.Object;

namespace SolroLix.Sounds
{
    public abstract class SoundManager
    {
        internal static bool ENABLE_DEBUG_LOG = false;

        public AudioListener AudioListener { get; }

        protected readonly GameObject _gameObject;
        
        protected SoundManager(AudioListener audioListener, GameObject gameObject)
        {
            _gameObject = gameObject;
            // A null listener argument falls back to one added on the host object.
            AudioListener = audioListener ?? _gameObject.AddComponentOnce<AudioListener>();
        }

    }
}
