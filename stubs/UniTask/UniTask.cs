// Stand-in for Cysharp UniTask (Cysharp.Threading.Tasks): awaitable tasks whose continuations run in the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum UniTaskStatus { Pending, Succeeded, Faulted, Canceled }

    public enum PlayerLoopTiming { Initialization, EarlyUpdate, FixedUpdate, PreUpdate, Update, PreLateUpdate, PostLateUpdate }

    public enum DelayType { DeltaTime, UnscaledDeltaTime, Realtime }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        internal readonly Task task;

        public UniTask(Task task) => this.task = task;

        public UniTaskStatus Status => StatusOf(task);

        internal static UniTaskStatus StatusOf(Task t) =>
            t is null || t.IsCompletedSuccessfully ? UniTaskStatus.Succeeded
            : t.IsCanceled ? UniTaskStatus.Canceled
            : t.IsFaulted ? UniTaskStatus.Faulted : UniTaskStatus.Pending;

        public TaskAwaiter GetAwaiter() => (task ?? Task.CompletedTask).GetAwaiter();

        public static UniTask CompletedTask => default;

        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(Task.FromResult(value));

        public static UniTask FromException(Exception e) => new UniTask(Task.FromException(e));

        public static YieldAwaitable Yield() => default;

        /// <summary>
        /// The timing argument is ignored: the continuation always runs through Engine.NextFrame,
        /// unlike UniTask, which resumes at the given PlayerLoopTiming.
        /// </summary>
        public static YieldAwaitable Yield(PlayerLoopTiming timing) => default;

        public static UniTask NextFrame(CancellationToken cancellationToken = default) =>
            WaitFor(() => true, cancellationToken);

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);

        /// <summary>
        /// delayTiming is ignored, and the end time is checked once a frame through WaitFor, unlike
        /// UniTask, which checks at the given PlayerLoopTiming.
        /// </summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            var scaled = !ignoreTimeScale;
            var end = (scaled ? Time.time : Time.unscaledTime) + (float) delayTimeSpan.TotalSeconds;
            return WaitFor(() => (scaled ? Time.time : Time.unscaledTime) >= end, cancellationToken);
        }

        /// <summary>
        /// DelayType.Realtime is handled the same as UnscaledDeltaTime here, by Time.unscaledTime,
        /// whereas UniTask measures real elapsed time for it.
        /// </summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(delayTimeSpan, delayType != DelayType.DeltaTime, delayTiming, cancellationToken);

        /// <summary>
        /// As in Delay, the timing argument is ignored here, and the predicate is polled through
        /// Engine.NextFrame, unlike UniTask.
        /// </summary>
        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            predicate() ? WaitFor(() => !predicate(), cancellationToken) : CompletedTask;

        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            predicate() ? CompletedTask : WaitFor(predicate, cancellationToken);

        /// <summary>Checks the condition once a frame, from the next frame on.</summary>
        private static UniTask WaitFor(Func<bool> done, CancellationToken token)
        {
            var source = new TaskCompletionSource<bool>();
            void Check()
            {
                if (token.IsCancellationRequested) source.TrySetCanceled(token);
                else if (done()) source.TrySetResult(true);
                else Engine.NextFrame(Check);
            }
            Engine.NextFrame(Check);
            return new UniTask(source.Task);
        }

        public static UniTask WhenAll(params UniTask[] tasks) => WhenAll((IEnumerable<UniTask>) tasks);

        public static UniTask WhenAll(IEnumerable<UniTask> tasks) =>
            new UniTask(Task.WhenAll(tasks.Select(t => t.task ?? Task.CompletedTask)));

        public static UniTask<T[]> WhenAll<T>(params UniTask<T>[] tasks) => WhenAll((IEnumerable<UniTask<T>>) tasks);

        public static UniTask<T[]> WhenAll<T>(IEnumerable<UniTask<T>> tasks) => new UniTask<T[]>(Task.WhenAll(tasks.Select(t => t.task)));

        public void Forget()
        {
            var t = task;
            if (t is null) return;
            if (t.IsCompleted) Report(t);
            else t.ContinueWith(Report, TaskSchedulerExtensions.FromCurrentSynchronizationContextOrDefault());
        }

        internal static void Report(Task t)
        {
            if (t.IsFaulted) Debug.LogException(t.Exception.InnerExceptions.Count == 1 ? t.Exception.InnerException : t.Exception);
        }

        public static implicit operator UniTask(Task task) => new UniTask(task);
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly Task<T> task;

        public UniTask(Task<T> task) => this.task = task;

        public UniTask(T result) => task = Task.FromResult(result);

        public UniTaskStatus Status => UniTask.StatusOf(task);

        public TaskAwaiter<T> GetAwaiter() => (task ?? Task.FromResult(default(T))).GetAwaiter();

        public void Forget() => new UniTask(task).Forget();

        public UniTask AsUniTask() => new UniTask(task);

        /// <summary>A Task can be awaited more than once already.</summary>
        public UniTask<T> Preserve() => this;

        public static implicit operator UniTask(UniTask<T> t) => new UniTask(t.task);
    }

    /// <summary>
    /// This type has no AsyncMethodBuilder attribute, so unlike UniTask's UniTaskVoid it can't be
    /// the return type of an async method here.
    /// </summary>
    public readonly struct UniTaskVoid
    {
        public void Forget() { }
    }

    public readonly struct YieldAwaitable
    {
        public Awaiter GetAwaiter() => default;

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            public bool IsCompleted => false;
            public void GetResult() { }
            public void OnCompleted(Action continuation) => Engine.NextFrame(continuation);
            public void UnsafeOnCompleted(Action continuation) => Engine.NextFrame(continuation);
        }
    }

    internal static class TaskSchedulerExtensions
    {
        internal static TaskScheduler FromCurrentSynchronizationContextOrDefault() =>
            SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default;
    }

    public struct AsyncUniTaskMethodBuilder
    {
        private AsyncTaskMethodBuilder _builder;
        public static AsyncUniTaskMethodBuilder Create() => new AsyncUniTaskMethodBuilder { _builder = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new UniTask(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult() => _builder.SetResult();
        public void SetException(Exception exception) => _builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        private AsyncTaskMethodBuilder<T> _builder;
        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { _builder = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult(T result) => _builder.SetResult(result);
        public void SetException(Exception exception) => _builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public static class UnityAsyncExtensions
    {
        public static UniTask ToUniTask(this AsyncOperation operation)
        {
            var source = new TaskCompletionSource<bool>();
            if (operation.isDone) source.SetResult(true);
            else operation.completed += _ => source.TrySetResult(true);
            return new UniTask(source.Task);
        }

        public static TaskAwaiter GetAwaiter(this AsyncOperation operation) => operation.ToUniTask().GetAwaiter();
    }

    /// <summary>Awaiting an IEnumerator runs it as a coroutine in the frame loop.</summary>
    public static class EnumeratorAsyncExtensions
    {
        private sealed class Runner : MonoBehaviour { }

        private static Runner _runner;

        public static TaskAwaiter GetAwaiter(this IEnumerator enumerator) => ToUniTask(enumerator).GetAwaiter();

        public static UniTask ToUniTask(this IEnumerator enumerator)
        {
            if (_runner == null)
            {
                var go = new GameObject("UniTask.EnumeratorRunner") { hideFlags = HideFlags.HideInHierarchy };
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Runner>();
            }
            var source = new TaskCompletionSource<bool>();
            _runner.StartCoroutine(Run(enumerator, source));
            return new UniTask(source.Task);
        }

        private static IEnumerator Run(IEnumerator enumerator, TaskCompletionSource<bool> source)
        {
            while (true)
            {
                try
                {
                    if (!enumerator.MoveNext()) break;
                }
                catch (Exception e)
                {
                    source.TrySetException(e);
                    yield break;
                }
                yield return enumerator.Current;
            }
            source.TrySetResult(true);
        }
    }
}
