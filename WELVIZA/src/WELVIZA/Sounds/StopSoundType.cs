/*
 * Component whose Do asks the shared sound manager to stop its configured SoundType.
 */
using UnityEngine;

using WELVIZA.Architecture;

namespace WELVIZA.Sounds
{
    [AddComponentMenu("Sounds/StopSoundType")]
    public class StopSoundType : BaseMonoBehaviour , IAudioComponent
    {
        [SerializeField] private SoundType _soundType;
        public void Do()
        {
            ISoundManager.Instance.StopSound(_soundType);            
        }
    }
}
