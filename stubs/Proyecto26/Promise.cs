// Stand-in for RSG's C-Sharp-Promise, the promise that Proyecto26 RestClient hands back: a value or an error
// that comes later. Handlers added before it settles run when it does (RestClient settles it on the frame loop);
// handlers added after run at once.
using System;
using System.Collections.Generic;

namespace RSG
{
    public class Promise<T>
    {
        private readonly List<Action> _waiting = new List<Action>();
        private readonly List<Action<float>> _progress = new List<Action<float>>();
        private bool _done;
        private T _value;
        private Exception _error;

        /// <summary>Runs onResolved with the value; an error, or an exception it throws, passes on to Catch.</summary>
        public Promise<T> Then(Action<T> onResolved) =>
            Chain((next, v) => { onResolved(v); next.Resolve(v); }, (next, e) => next.Reject(e));

        /// <summary>Runs onRejected with the error; the promise it returns resolves, unless onRejected throws.</summary>
        public Promise<T> Catch(Action<Exception> onRejected) =>
            Chain((next, v) => next.Resolve(v), (next, e) => { onRejected(e); next.Resolve(default); });

        /// <summary>Runs onComplete after a value or an error alike.</summary>
        public Promise<T> Finally(Action onComplete) =>
            Chain((next, v) => { onComplete(); next.Resolve(v); }, (next, e) => { onComplete(); next.Reject(e); });

        public Promise<T> Progress(Action<float> onProgress)
        {
            _progress.Add(onProgress);
            return this;
        }

        internal void Resolve(T value) => Settle(value, null);

        internal void Reject(Exception error) => Settle(default, error ?? new Exception());

        internal void ReportProgress(float progress)
        {
            foreach (var a in _progress.ToArray()) a(progress);
        }

        private Promise<T> Chain(Action<Promise<T>, T> resolved, Action<Promise<T>, Exception> rejected)
        {
            var next = new Promise<T>();
            _progress.Add(next.ReportProgress);
            Action run = () =>
            {
                try
                {
                    if (_error == null) resolved(next, _value);
                    else rejected(next, _error);
                }
                catch (Exception e) { next.Reject(e); }
            };
            if (_done) run();
            else _waiting.Add(run);
            return next;
        }

        private void Settle(T value, Exception error)
        {
            if (_done) return;
            _done = true;
            _value = value;
            _error = error;
            foreach (var a in _waiting.ToArray()) a();
            _waiting.Clear();
        }
    }
}
