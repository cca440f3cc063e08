/*
 * Scene asset that lists background clips. The getter hands out a fresh list, so callers such as
 * the scene-loading code can remove items without altering the asset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELVIZA.Sounds
{
    [CreateAssetMenu(fileName = "newSoundSource", menuName = "Audio/SoundSource")]
    public class SoundSource : GameAssetPrototype
    {
        [SerializeField] private List<AudioClip> _backgroundAudioClips;

        public IList<AudioClip> GetBackgroundSounds()
        {
            return new List<AudioClip>(_backgroundAudioClips);
        }
    }

}
