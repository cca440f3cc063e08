// Stand-in for Unity's audio module (UnityEngine): AudioSource and AudioListener. Nothing is heard: a source "plays" its
// clip for the clip's length in unscaled game time (audio ignores Time.timeScale); a looping source plays until stopped;
// a source with a clip and playOnAwake starts when its object becomes active.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1;
        [SerializeField] private bool _loop;
        [SerializeField] private AudioMixerGroup _output;
        [SerializeField] private bool _playOnAwake = true;
        private float _start = -1, _pausedAt = -1;

        private static float Now => Time.unscaledTime;
        private float Elapsed => (_pausedAt >= 0 ? _pausedAt : Now) - _start;

        public AudioClip clip { get => _clip; set => _clip = value; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public bool loop { get => _loop; set => _loop = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => _output; set => _output = value; }
        public bool playOnAwake { get => _playOnAwake; set => _playOnAwake = value; }

        public bool isPlaying => _start >= 0 && _pausedAt < 0 && _clip && isActiveAndEnabled && (_loop || Elapsed < _clip.length);

        public float time
        {
            get => _start < 0 || !_clip || _clip.length <= 0 ? 0 : _loop ? Elapsed % _clip.length : Mathf.Min(Elapsed, _clip.length);
            set { if (_start >= 0) _start = (_pausedAt >= 0 ? _pausedAt : Now) - value; }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            _start = Now;
            _pausedAt = -1;
        }

        /// <summary>Called by the engine each time the source's object becomes active, as Unity's play-on-awake does.</summary>
        internal void Awaken()
        {
            if (_playOnAwake && _clip) Play();
        }

        public void Stop() => _start = _pausedAt = -1;

        public void Pause()
        {
            if (isPlaying) _pausedAt = Now;
        }

        public void UnPause()
        {
            if (_start < 0 || _pausedAt < 0) return;
            _start += Now - _pausedAt;
            _pausedAt = -1;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }
}
