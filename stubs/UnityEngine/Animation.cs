// Stand-in for Unity's engine (UnityEngine): Animator (a store of its parameters; no state machine is played, but
// the first clip of its controller sends its animation events when the object is shown), AnimationCurve and
// AudioClip (a clip has a name and a length).
using System;
using System.Collections.Generic;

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

        /// <summary>Plays the controller's first clip: each event calls its function on the object's scripts at its time.</summary>
        internal void Awaken()
        {
            if (_controller is null || _controller.animationClips.Length == 0) return;
            var events = _controller.animationClips[0].events;
            var start = Time.time;
            var next = 0;
            void Tick()
            {
                if (this == null || !isActiveAndEnabled || next >= events.Length)
                {
                    Engine.BeforeFrame -= Tick;
                    return;
                }
                for (; next < events.Length && events[next].time <= (Time.time - start) * speed; next++)
                    foreach (var mb in GetComponents<MonoBehaviour>()) Lifecycle.Call(mb, events[next].functionName);
            }
            Engine.BeforeFrame += Tick;
        }

        public void SetTrigger(int id) => _parameters[id] = true;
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
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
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
        public float normalizedTime => 1;
        public float length => 0;
        public bool IsName(string name) => false;
    }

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
        public int frequency => 44100;
        public int samples => (int) (_length * frequency);

        /// <summary>A clip that plays silence for the given length.</summary>
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, _length = length };
    }
}
