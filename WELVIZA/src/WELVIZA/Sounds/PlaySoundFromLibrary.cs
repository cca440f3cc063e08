/*
 * Component whose Do plays a sound once by its serialized path string on the configured SoundType
 * through the manager.
 */
using UnityEngine;

using WELVIZA.Architecture;

namespace WELVIZA.Sounds
{
    [AddComponentMenu("Sounds/PlaySoundFromLibrary")]
    public class PlaySoundFromLibrary : BaseMonoBehaviour , IAudioComponent
    {

        [SerializeField] private string _audioClip;
        [SerializeField] private SoundType _soundType;

        public void Do()
        {
            ISoundManager.Instance.PlayOneShot(_audioClip, _soundType);
        }
    }
}
