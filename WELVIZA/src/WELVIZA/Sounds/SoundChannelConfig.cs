/*
 * Asset that ties a SoundType to an AudioMixerGroup, start and end UnityEvents and a volume curve.
 * SetVolume maps a setting through the curve and writes the result to a mixer parameter named
 * after the group. The group's mixer must therefore expose that parameter. The getters hand the
 * stored references out unchanged.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

using WELVIZA.Architecture;

using SolroLix.Extensions;

namespace WELVIZA.Sounds
{
    [CreateAssetMenu(menuName = "Audio System/Channel Config", fileName = "New Channel Config", order = 10)]
    public class SoundChannelConfig : BaseScriptableObject
    {
        [SerializeField] private SoundType _soundType;

        [SerializeField] private AudioMixerGroup _audioMixer;
        [SerializeField] private UnityEvent _startGroupAction;
        [SerializeField] private UnityEvent _endGroupAction;
        [SerializeField] private AnimationCurve _volumeCurve;

        public int GetSoundType()
        {
            return (int)_soundType;
        }
        public AudioMixerGroup GetAudioMixer()
        {
            return _audioMixer;
        }
        public UnityEvent GetStartGroupAction()
        {
            return _startGroupAction;
        }
        public UnityEvent GetEndGroupAction()
        {
            return _endGroupAction;
        }

        /// <summary>
        /// Requires a mixer group: GetAudioMixer is read twice here. Example: a group named "Music"
        /// receives the curve's value at the given input in the parameter "Music_Volume".
        /// </summary>
        public void SetVolume(float volume)
        {
            GetAudioMixer().audioMixer.SetFloat(GetVolumeFlagName(), GetCalculatedVolume(volume));
        }

        private string GetVolumeFlagName()
        {
            return GetAudioMixer().name + "_Volume";
        }

        private float GetCalculatedVolume(float value)
        {
            // The curve's output is written as is, so its shape alone sets the mapping from
            // setting to mixer value.
            return _volumeCurve.Evaluate(value);
        }

        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            // Checked in the editor because SetVolume depends on this reference.
            if (_audioMixer.IsNullOrDefault())
                Debug.LogError(string.Format("[{0}] [{1}] is NULL", GetType(), nameof(_audioMixer)), this);
        }

    }
}
