/*
 * Drives a request enumerator as a coroutine on an owner MonoBehaviour, and keeps the last
 * ServerAnswer it yields.
 */
namespace ZALVIVIA.Networking
{
    using Proyecto26;
    using System;
    using System.Collections;
    using UnityEngine;

    public class ServerRequestHandler
    {
        private readonly IEnumerator _target;

        private readonly MonoBehaviour _owner;

        public Coroutine Coroutine { get; }

        public ServerAnswer Result { get; private set; }

        public Action<ServerAnswer> Success;
        public Action<ServerError> Failure;


        public ServerRequestHandler(MonoBehaviour owner, IEnumerator target, Action<ServerAnswer> success, Action<ServerError> failure)
        {
            _target = target;
            _owner = owner;
            Failure = failure;
            Success = success;
            // The coroutine starts as soon as the handler is constructed.
            Coroutine = _owner.StartCoroutine(Run());
        }

        private IEnumerator Run()
        {
            // Steps the target by hand so that each yielded value can be checked and still passed
            // on to Unity to wait on. Result ends as the last ServerAnswer yielded, or null if
            // there was none.
            while (_target.MoveNext())
            {
                if (_target.Current is ServerAnswer answer)
                {
                    Result = answer;
                }
                yield return _target.Current;
            }
        }

        public object Clone()
        {
            // Builds a new handler on the same owner, enumerator and callbacks, which starts its
            // own coroutine at once.
            return new ServerRequestHandler(_owner, _target, Success, Failure);
        }
    }
}
