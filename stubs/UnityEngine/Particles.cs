// Stand-in for Unity's particle module (UnityEngine): a ParticleSystem draws nothing; it plays for main.duration (scaled
// game time), or until stopped when it loops.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private float _duration = 5;
        [SerializeField] private bool _loop;
        [SerializeField] private MinMaxGradient _startColor = Color.white;
        private float _start = -1;

        public MainModule main => new MainModule(this);
        public bool isPlaying => _start >= 0 && (_loop || Time.time - _start < _duration);

        public void Play(bool withChildren = true)
        {
            foreach (var ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) ps._start = Time.time;
        }

        /// <summary>A handle on the system's main settings: setting a property on a copy sets it on the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) => _ps = ps;
            public float duration { get => _ps._duration; set => _ps._duration = value; }
            public bool loop { get => _ps._loop; set => _ps._loop = value; }
            public MinMaxGradient startColor { get => _ps._startColor; set => _ps._startColor = value; }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) => this.color = color;
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
