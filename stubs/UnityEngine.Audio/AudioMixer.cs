// Stand-in for Unity's audio mixer (UnityEngine.Audio): a mixer keeps the float parameters set on it.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _floats.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        [SerializeField] private AudioMixer _audioMixer;

        /// <summary>The mixer the group belongs to; settable here so the host can build groups.</summary>
        public AudioMixer audioMixer { get => _audioMixer; set => _audioMixer = value; }
    }
}
