// Stand-in for the Spine runtime (Spine): skeleton data holds named animations with durations, skins and IK constraints
// (the host fills them); an AnimationState keeps its tracks and moves them on in Update: a track entry waits its Delay,
// fires Complete each time its animation's duration has played (scaled by TimeScale), gives way to the entry queued
// after it, and fires End when replaced or cleared. Nothing is posed or drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; set; }
    }

    public class Skin
    {
        private readonly List<Skin> _parts = new List<Skin>();
        public Skin(string name) => Name = name;
        public string Name { get; }

        /// <summary>The names of this skin and of every skin added to it.</summary>
        public IEnumerable<string> Names => new[] { Name }.Concat(_parts.SelectMany(p => p.Names));

        public void AddSkin(Skin skin) => _parts.Add(skin ?? throw new ArgumentNullException(nameof(skin), "skin cannot be null."));
    }

    public class EventData
    {
        public EventData(string name) => Name = name;
        public string Name { get; }
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public float Time { get; }
        public EventData Data { get; }
    }

    public class Bone
    {
        public Bone(string name) => Name = name;
        public string Name { get; }
        public float X { get; set; }
        public float Y { get; set; }

        public void SetLocalPosition(Vector2 position)
        {
            X = position.x;
            Y = position.y;
        }
    }

    public class IkConstraintData
    {
        public IkConstraintData(string name, string target)
        {
            Name = name;
            Target = target;
        }

        public string Name { get; }

        /// <summary>The name of the bone the constraint moves.</summary>
        public string Target { get; }
    }

    public class IkConstraint
    {
        internal IkConstraint(IkConstraintData data, Bone target)
        {
            Data = data;
            Target = target;
        }

        public IkConstraintData Data { get; }
        public Bone Target { get; }
    }

    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();
        public List<Skin> Skins { get; } = new List<Skin>();
        public List<IkConstraintData> IkConstraints { get; } = new List<IkConstraintData>();
        public Animation FindAnimation(string name) => Animations.FirstOrDefault(a => a.Name == name);
        public Skin FindSkin(string name) => Skins.FirstOrDefault(s => s.Name == name);
    }

    public class Skeleton
    {
        private readonly Dictionary<string, Bone> _bones = new Dictionary<string, Bone>();
        private readonly Dictionary<string, IkConstraint> _iks = new Dictionary<string, IkConstraint>();

        public Skeleton(SkeletonData data) => Data = data ?? throw new ArgumentNullException(nameof(data));

        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;

        public void SetSkin(Skin newSkin) => Skin = newSkin;

        public void SetSkin(string skinName) => Skin = Data.FindSkin(skinName) ?? throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));

        /// <summary>
        /// Does nothing in this stub; Spine resets each slot's attachment and color to the setup
        /// pose.
        /// </summary>
        public void SetSlotsToSetupPose() { }

        /// <summary>
        /// Makes a bone for any name asked for. In Spine the skeleton's bones come from its data,
        /// and FindBone gives null for an unknown name.
        /// </summary>
        private Bone FindBone(string name) => _bones.TryGetValue(name, out var b) ? b : _bones[name] = new Bone(name);

        public IkConstraint FindIkConstraint(string constraintName)
        {
            if (_iks.TryGetValue(constraintName, out var ik)) return ik;
            var data = Data.IkConstraints.FirstOrDefault(d => d.Name == constraintName);
            return data is null ? null : _iks[constraintName] = new IkConstraint(data, FindBone(data.Target));
        }
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData) => SkeletonData = skeletonData;
        public SkeletonData SkeletonData { get; }
    }

    public class TrackEntry
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        internal bool completed;

        public Animation Animation { get; internal set; }
        public TrackEntry Next { get; internal set; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TimeScale { get; set; } = 1;
        public float TrackTime { get; set; }
        public float TrackEnd { get; set; } = float.MaxValue;
        public float AnimationStart { get; set; }
        public float AnimationEnd { get; set; }

        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;

        internal void OnStart() => Start?.Invoke(this);
        internal void OnEnd() => End?.Invoke(this);
        internal void OnComplete() => Complete?.Invoke(this);

        /// <summary>Stand-in only: raises a Spine event (one a real animation would carry on its timeline).</summary>
        public void RaiseEvent(Event e) => Event?.Invoke(this, e);
    }

    public class AnimationState
    {
        private static readonly Animation EmptyAnimation = new Animation("<empty>", 0);
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data) => Data = data ?? throw new ArgumentNullException(nameof(data));

        public AnimationStateData Data { get; }
        public float TimeScale { get; set; } = 1;

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < _tracks.Count ? _tracks[trackIndex] : null;

        private Animation Find(string animationName) =>
            Data.SkeletonData.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => SetAnimation(trackIndex, Find(animationName), loop);

        /// <summary>Replaces the track's entry and clears what was queued after it.</summary>
        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            var entry = NewEntry(animation, loop);
            var old = GetCurrent(trackIndex);
            SetCurrent(trackIndex, entry);
            // End fires for the old entry at once, because this stub has no mixing. Spine first
            // fires Interrupt and ends the old entry only once its mix is over.
            if (old != null) Ended(old);
            Started(entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay) => AddAnimation(trackIndex, Find(animationName), loop, delay);

        /// <summary>Queues after the track's last entry: a delay above 0 counts from that entry's start, else from its end.</summary>
        public TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last is null) return SetAnimation(trackIndex, animation, loop);
            while (last.Next != null) last = last.Next;
            var entry = NewEntry(animation, loop);
            last.Next = entry;
            // Unlike Spine, no mix duration is taken off the delay computed here, since this stub
            // has no mixing.
            if (delay <= 0)
            {
                var duration = last.AnimationEnd - last.AnimationStart;
                if (duration != 0)
                    delay += (last.Loop ? duration * (1 + (int) (last.TrackTime / duration)) : Math.Max(duration, last.TrackTime));
                else delay = last.TrackTime;
            }
            entry.Delay = delay;
            return entry;
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            var entry = SetAnimation(trackIndex, EmptyAnimation, false);
            // Here mixDuration only sets TrackEnd, so Update clears the track once that much time
            // has played. Spine also uses it to mix the old animation out.
            entry.TrackEnd = mixDuration;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            var e = GetCurrent(trackIndex);
            if (e is null) return;
            _tracks[trackIndex] = null;
            Ended(e);
        }

        public void ClearTracks()
        {
            for (var i = 0; i < _tracks.Count; i++) ClearTrack(i);
        }

        /// <summary>Moves every track on by delta seconds (scaled by the state's and each entry's TimeScale).</summary>
        public void Update(float delta)
        {
            for (var i = 0; i < _tracks.Count; i++)
            {
                var e = _tracks[i];
                if (e is null) continue;
                var dt = delta * TimeScale * e.TimeScale;
                if (e.Delay > 0)
                {
                    e.Delay -= dt;
                    if (e.Delay > 0) continue;
                    dt = -e.Delay;
                    e.Delay = 0;
                }
                var before = e.TrackTime;
                e.TrackTime += dt;
                var duration = e.AnimationEnd - e.AnimationStart;
                if (e.Loop && duration > 0 ? Math.Floor(e.TrackTime / duration) > Math.Floor(before / duration) : !e.completed && e.TrackTime >= duration)
                {
                    e.completed = true;
                    e.OnComplete();
                }
                if (_tracks[i] != e) continue;
                var next = e.Next;
                if (next != null && e.TrackTime >= next.Delay)
                {
                    next.TrackTime = e.TrackTime - next.Delay;
                    next.Delay = 0;
                    SetCurrent(i, next);
                    Ended(e);
                    Started(next);
                }
                else if (next is null && e.TrackTime >= e.TrackEnd) ClearTrack(i);
            }
        }

        private static TrackEntry NewEntry(Animation animation, bool loop) => new TrackEntry
        {
            Animation = animation ?? throw new ArgumentNullException(nameof(animation)), Loop = loop, AnimationEnd = animation.Duration
        };

        private void SetCurrent(int index, TrackEntry entry)
        {
            while (_tracks.Count <= index) _tracks.Add(null);
            _tracks[index] = entry;
        }

        private static void Started(TrackEntry e) => e.OnStart();

        private static void Ended(TrackEntry e) => e.OnEnd();
    }
}
