// Stand-in for Unity's Playables and Timeline (UnityEngine.Playables, UnityEngine.Timeline): the types SubtitleClip.cs
// builds on. A graph is plain nodes (a behaviour, inputs and their weights). A PlayableDirector plays a timeline: each
// frame, for every track, the clips under the play head weigh 1 and the others 0, and the track's mixer processes
// the frame for the object bound to the track.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Playables
{
    public interface IPlayableBehaviour { }

    public struct PlayableGraph { }

    public struct FrameData
    {
        public float weight { get; set; }
    }

    internal sealed class PlayableNode
    {
        internal object behaviour;
        internal readonly List<(Playable input, float weight)> inputs = new List<(Playable, float)>();
    }

    public struct Playable
    {
        internal PlayableNode node;
        public static Playable Null => default;
        public int GetInputCount() => node?.inputs.Count ?? 0;
        public Playable GetInput(int inputPort) => node.inputs[inputPort].input;
        public float GetInputWeight(int inputIndex) => node.inputs[inputIndex].weight;
    }

    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        private PlayableNode _node;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            var node = new PlayableNode { behaviour = new T() };
            for (var i = 0; i < inputCount; i++) node.inputs.Add((Playable.Null, 0));
            return new ScriptPlayable<T> { _node = node };
        }

        public T GetBehaviour() => _node?.behaviour as T;
        public static implicit operator Playable(ScriptPlayable<T> p) => new Playable { node = p._node };

        public static explicit operator ScriptPlayable<T>(Playable p) =>
            p.node is null || p.node.behaviour is T ? new ScriptPlayable<T> { _node = p.node } : throw new InvalidCastException();
    }

    public abstract class PlayableBehaviour : IPlayableBehaviour
    {
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public enum PlayState { Paused, Playing }

    /// <summary>A MonoBehaviour here, so that the frame loop drives it.</summary>
    public class PlayableDirector : MonoBehaviour
    {
        public PlayableAsset playableAsset;
        public bool playOnAwake = true;
        // Serialized, as Unity keeps a director's bindings: an instantiated director is bound to the clones.
        [SerializeField] private SerializedDictionary<Object, Object> _bindings = new SerializedDictionary<Object, Object>();
        private List<(Timeline.TrackAsset track, Playable mixer)> _mixers;

        public double time { get; set; }
        public PlayState state { get; private set; }
        public double duration => playableAsset is Timeline.TimelineAsset t ? t.duration : 0;

        public void SetGenericBinding(Object key, Object value) => _bindings[key] = value;

        public void Play()
        {
            var timeline = (Timeline.TimelineAsset) playableAsset;
            _mixers = new List<(Timeline.TrackAsset, Playable)>();
            foreach (var track in timeline.GetOutputTracks())
            {
                var mixer = track.CreateTrackMixer(default, gameObject, track.clips.Count);
                for (var i = 0; i < track.clips.Count; i++) mixer.node.inputs[i] = (track.clips[i].asset.CreatePlayable(default, gameObject), 0);
                _mixers.Add((track, mixer));
            }
            time = 0;
            state = PlayState.Playing;
        }

        /// <summary>
        /// This only marks the director paused and keeps time and the mixers, whereas Unity's Stop
        /// destroys the playable graph.
        /// </summary>
        public void Stop() => state = PlayState.Paused;

        private void Awake()
        {
            if (playOnAwake && playableAsset) Play();
        }

        private void Update()
        {
            if (state != PlayState.Playing) return;
            time += Time.deltaTime;
            foreach (var (track, mixer) in _mixers)
            {
                for (var i = 0; i < track.clips.Count; i++)
                {
                    var clip = track.clips[i];
                    mixer.node.inputs[i] = (mixer.node.inputs[i].input, time >= clip.start && time < clip.end ? 1 : 0);
                }
                _bindings.TryGetValue(track, out var bound);
                ((PlayableBehaviour) mixer.node.behaviour).ProcessFrame(mixer, new FrameData { weight = 1 }, bound);
            }
            if (time >= duration) Stop();
        }
    }
}

namespace UnityEngine.Timeline
{
    public class TimelineClip
    {
        public double start { get; set; }
        public double duration { get; set; }
        public double end => start + duration;
        public PlayableAsset asset { get; set; }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        internal readonly List<TimelineClip> clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => clips;

        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            var clip = new TimelineClip { asset = CreateInstance<T>(), duration = 5 };
            clips.Add(clip);
            return clip;
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Null;
        /// <summary>
        /// The default gives Playable.Null here, unlike Unity, where it builds a plain mixer
        /// playable with inputCount inputs.
        /// </summary>
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Null;
    }

    public class TimelineAsset : PlayableAsset
    {
        private readonly List<TrackAsset> _tracks = new List<TrackAsset>();

        public double duration => _tracks.SelectMany(t => t.clips).Select(c => c.end).DefaultIfEmpty(0).Max();

        public IEnumerable<TrackAsset> GetOutputTracks() => _tracks;

        public T CreateTrack<T>(string name) where T : TrackAsset, new()
        {
            var track = CreateInstance<T>();
            track.name = name;
            _tracks.Add(track);
            return track;
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public TrackBindingTypeAttribute(Type type) => this.type = type;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public TrackClipTypeAttribute(Type clipClass) => inspectedType = clipClass;
    }
}
