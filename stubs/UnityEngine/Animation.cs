// Stand-in for Unity's engine (UnityEngine): Animator (a store of its parameters; when the object is shown the first
// clip of its controller plays, and a trigger or Play naming one of its clips enters that state in the animator's next
// update: the clip plays for its length and sends its animation events to the object's scripts; no other state
// machine is played), AnimationCurve, AnimationClip (a name, a length and events) and AudioClip (a clip has a name
// and a length).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                var h = (int) 2166136261;
                foreach (var c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        [SerializeField] private RuntimeAnimatorController _controller;

        public float speed { get; set; } = 1;
        public RuntimeAnimatorController runtimeAnimatorController { get => _controller; set => _controller = value; }

        private static readonly List<Animator> _playing = new List<Animator>();
        private AnimationClip _state, _next;
        private float _stateStart;
        private int _eventsSent;

        static Animator()
        {
            Engine.AfterLateUpdate += () =>
            {
                _playing.RemoveAll(a => a.destroyed);
                foreach (var animator in _playing.ToArray()) animator.Step();
            };
            Engine.OnReset += _playing.Clear;
        }

        /// <summary>
        /// In Unity, a trigger acts only through the controller's transitions and is cleared when a
        /// transition uses it. Here it enters the clip of the same name and stays set until
        /// ResetTrigger.
        /// </summary>
        public void SetTrigger(int id)
        {
            _parameters[id] = true;
            Enter(id);
        }

        /// <summary>The object is shown: the controller's first clip plays, as its default state.</summary>
        internal void Awaken() => Enter(_controller?.animationClips.FirstOrDefault());

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => _parameters[id] = false;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void SetBool(int id, bool value) => _parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public bool GetBool(int id) => _parameters.TryGetValue(id, out var v) && v is bool b && b;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public void SetFloat(int id, float value) => _parameters[id] = value;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public float GetFloat(int id) => _parameters.TryGetValue(id, out var v) && v is float f ? f : 0;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public void SetInteger(string name, int value) => _parameters[StringToHash(name)] = value;
        /// <summary>
        /// Layer and normalized time are ignored: the state starts from its beginning, where Unity
        /// starts it at normalizedTime.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) => Enter(StringToHash(stateName));

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            _state is null ? new AnimatorStateInfo(0, 0, 0) : new AnimatorStateInfo(StringToHash(_state.name ?? ""), _state.length, (Time.time - _stateStart) * speed);

        private void Enter(int hash) => Enter(_controller?.animationClips.FirstOrDefault(c => StringToHash(c.name ?? "") == hash));

        private void Enter(AnimationClip clip)
        {
            if (clip is null) return;
            _next = clip;
            if (!_playing.Contains(this)) _playing.Add(this);
        }

        /// <summary>The animator's update: a state entered starts, the events whose time has come go to the object's scripts.</summary>
        private void Step()
        {
            if (!isActiveAndEnabled) return;
            if (!(_next is null))
            {
                (_state, _next, _stateStart, _eventsSent) = (_next, null, Time.time, 0);
                return;
            }
            var events = _state.events;
            // No clip loops here: each event is sent at most once per entry to the state, unlike a
            // looping clip in Unity.
            while (_eventsSent < events.Length && events[_eventsSent].time <= (Time.time - _stateStart) * speed)
            {
                var functionName = events[_eventsSent++].functionName;
                foreach (var script in GetComponents<MonoBehaviour>()) Lifecycle.Call(script, functionName);
            }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }

        /// <summary>In the order of their times.</summary>
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public struct AnimatorStateInfo
    {
        private readonly int _hash;
        private readonly float _length, _time;

        internal AnimatorStateInfo(int hash, float length, float time) => (_hash, _length, _time) = (hash, length, time);

        public float normalizedTime => _length > 0 ? _time / _length : 1;
        public float length => _length;
        public int shortNameHash => _hash;
        public bool IsName(string name) => _hash != 0 && Animator.StringToHash(name) == _hash;
    }

    /// <summary>
    /// This Animator never calls these, unlike Unity, which calls them as its states are entered,
    /// updated and exited.
    /// </summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys) => _keys = keys ?? new Keyframe[0];

        public Keyframe[] keys { get => _keys; set => _keys = value; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        /// <summary>
        /// Unity's EaseInOut gives an eased curve with flat end tangents; this one is the same
        /// straight line as Linear.
        /// </summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            Linear(timeStart, valueStart, timeEnd, valueEnd);

        /// <summary>Linear between the keys; an empty curve is 0.</summary>
        public float Evaluate(float time)
        {
            if (_keys is null || _keys.Length == 0) return 0;
            if (time <= _keys[0].time) return _keys[0].value;
            for (var i = 1; i < _keys.Length; i++)
                if (time <= _keys[i].time)
                {
                    var a = _keys[i - 1];
                    var b = _keys[i];
                    return Mathf.Lerp(a.value, b.value, Mathf.InverseLerp(a.time, b.time, time));
                }
            return _keys[_keys.Length - 1].value;
        }
    }

    public class AudioClip : Object
    {
        [SerializeField] private float _length;

        public float length => _length;
        /// <summary>
        /// Fixed here; Unity gives the clip's own sample rate.
        /// </summary>
        public int frequency => 44100;
        public int samples => (int) (_length * frequency);

        /// <summary>A clip that plays silence for the given length.</summary>
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, _length = length };
    }
}
