// Stand-in for Unity's Playables and Timeline (UnityEngine.Playables, UnityEngine.Timeline): the types SubtitleClip.cs
// builds on. A graph is plain nodes (a behaviour, inputs and their weights); nothing plays them.
using System;
using System.Collections.Generic;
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
}

namespace UnityEngine.Timeline
{
    public abstract class TrackAsset : PlayableAsset
    {
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Null;
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Null;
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
