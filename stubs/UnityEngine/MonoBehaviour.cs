// Stand-in for Unity's engine (UnityEngine): MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// MonoBehaviour runs coroutines by wrapping each started routine in a Coroutine, which steps
    /// it at once and is then resumed by the frame loop through Tick, either in the normal phase or
    /// at end of frame. The yield instruction a routine returns decides the wait condition that
    /// Tick checks.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine is null) throw new NullReferenceException("routine is null");
            if (!go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator) GetType().GetMethod(methodName, Lifecycle.Flags, null, Type.EmptyTypes, null)?.Invoke(this, null));

        public void StopCoroutine(Coroutine routine)
        {
            if (routine is null) return;
            routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray())
                if (c.Root == routine) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray()) c.Stop();
        }

        /// <summary>
        /// Unlike Unity, where Invoke is not a coroutine, here it runs as one, so it is refused on
        /// an inactive object and StopCoroutine or StopAllCoroutines cancel it.
        /// </summary>
        public void Invoke(string methodName, float time) =>
            StartCoroutine(InvokeLater(methodName, time));

        private IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            GetType().GetMethod(methodName, Lifecycle.Flags, null, Type.EmptyTypes, null)?.Invoke(this, null);
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;
        public WaitForSecondsRealtime(float time) => _until = Time.realtimeSinceStartup + time;
        public override bool keepWaiting => Time.realtimeSinceStartup < _until;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) => _predicate = predicate;
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) => _predicate = predicate;
        public override bool keepWaiting => _predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        /// <summary>
        /// Unity reports progress in steps between 0 and 1; here it is only ever 0 or 1.
        /// </summary>
        public virtual float progress => isDone ? 1 : 0;
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }

    /// <summary>A running coroutine: a stack of enumerators stepped by the frame loop.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private Func<bool> _waitDone;
        private bool _endOfFrame;
        internal bool done;
        internal IEnumerator Root { get; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Root = routine;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            _owner.coroutines.Remove(this);
        }

        /// <summary>Resumes the coroutine when what it waits for is over; endOfFrame tells which phase runs.</summary>
        internal void Tick(bool endOfFrame)
        {
            if (done || _endOfFrame != endOfFrame) return;
            if (_waitDone != null && !_waitDone()) return;
            Step();
        }

        internal void Step()
        {
            _waitDone = null;
            _endOfFrame = false;
            while (!done)
            {
                var top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }

                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) Stop();
                    continue;
                }

                switch (top.Current)
                {
                    case WaitForSeconds w:
                        var until = Time.time + w.seconds;
                        var start = Time.frameCount;
                        _waitDone = () => Time.frameCount > start && Time.time >= until;
                        return;
                    case WaitForEndOfFrame _:
                        _endOfFrame = true;
                        return;
                    case CustomYieldInstruction c:
                        _waitDone = () => !c.keepWaiting;
                        return;
                    case IEnumerator nested:
                        _stack.Push(nested);
                        continue;
                    case Coroutine c:
                        _waitDone = () => c.done;
                        return;
                    case AsyncOperation op:
                        _waitDone = () => op.isDone;
                        return;
                    default:
                        // WaitForFixedUpdate lands here, so it resumes on the next frame and not
                        // after a fixed physics step as in Unity.
                        var frame = Time.frameCount;
                        _waitDone = () => Time.frameCount > frame;
                        return;
                }
            }
        }
    }
}
