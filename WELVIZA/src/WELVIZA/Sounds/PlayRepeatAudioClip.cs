/*
 * Component whose Do starts its serialized clip repeating on the configured SoundType through the
 * shared sound manager.
 */
using UnityEngine;

using WELVIZA.Architecture;

namespace WELVIZA.Sounds
{
    [AddComponentMenu("Sounds/PlayRepeatAudioClip")]
    public class PlayRepeatAudioClip : BaseMonoBehaviour, IAudioComponent
    {
        [SerializeField] private AudioClip _audioClip;
        [SerializeField] private SoundType _soundType;

        public void Do()
        {
            ISoundManager.Instance.PlayRepeat(_audioClip, _soundType);
        }
    }
}
