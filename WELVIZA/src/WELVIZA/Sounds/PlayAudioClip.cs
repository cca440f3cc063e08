/*
 * Component whose Do plays its serialized clip once on the configured SoundType through the shared
 * sound manager.
 */
using UnityEngine;

using WELVIZA.Architecture;

namespace WELVIZA.Sounds
{
    [AddComponentMenu("Sounds/PlayAudioClip")]
    public class PlayAudioClip : BaseMonoBehaviour, IAudioComponent
    {
        [SerializeField] private AudioClip _audioClip;
        [SerializeField] private SoundType _soundType;

        public void Do()
        {
            ISoundManager.Instance.PlayOneShot(_audioClip, _soundType);
        }
    }
}
