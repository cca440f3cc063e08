/*
 * Sends HTTP requests one at a time through a queue processed by a coroutine started in the
 * constructor. Work takes the head request without removing it and runs WaitRequest for it. It
 * then hands the answer to ProcessingServerAnswer, which removes the request only on success and
 * otherwise parses a ServerError and calls the failure handler. AddRequest wraps a typed success
 * handler around JSON deserialization. onLoading reports whether the queue is busy, and onProgress
 * passes on transfer progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Proyecto26;
using UnityEngine;
using UnityEngine.Networking;

namespace ZALVIVIA.Networking
{
    public class NetworkManager : INetworkManager
    {
        private static bool USE_DEBUG = true;

        private readonly MonoBehaviour _holder;
        private static readonly YieldInstruction _waitEndFrame = new WaitForEndOfFrame();

        public event Action<float> onProgress;
        public event Action<bool> onLoading;

        private readonly LinkedList<ServerRequest> _queue = new LinkedList<ServerRequest>();

        /// <summary>
        /// Set by Work just before each send and kept after it completes.
        /// </summary>
        protected ServerRequest _lastRequest;

        /// <summary>
        /// Returns the live list itself, so changes made by callers alter what Work sends next.
        /// </summary>
        public LinkedList<ServerRequest> GetQueue() => _queue;

        public NetworkManager(MonoBehaviour holder)
        {
            _holder = holder;
            _holder.StartCoroutine(Work());
        }

        private IEnumerator Work()
        {
            // Requests added during this first second are sent only after it.
            yield return new WaitForSeconds(1f);
            while (true)
            {
                // onLoading(false) is raised each time the queue is found empty, including once
                // after the start delay.
                if (_queue.Count == 0)
                {
                    Log("All Requests are had worked", LogType.Log);
                    onLoading?.Invoke(false);
                }

                while (_queue.Count == 0)
                    yield return _waitEndFrame;

                onLoading?.Invoke(true);
                // Peeks rather than dequeues; the request stays at the head until RemoveFromQueue
                // runs.
                ServerRequest requestQueueElement = _queue.First.Value;
                _lastRequest = requestQueueElement;
                ServerRequestHandler request =
                    new ServerRequestHandler(_holder, WaitRequest(requestQueueElement.RequestHelper),
                        requestQueueElement.Success, requestQueueElement.Failure);
                // Waits for the handler's coroutine, which runs WaitRequest, then reads its
                // Result.
                yield return request.Coroutine;
                // A failed request is not removed, so it stays at the head and is sent again on
                // the next pass.
                ProcessingServerAnswer(request.Result, requestQueueElement);
                yield return null;
            }
        }

        protected void AddToQueue(ServerRequest request)
        {
            _queue.AddLast(request);
            Log($"Add NEW request to queue. Count[{_queue.Count}]", LogType.Log);
        }

        protected void AddToQueueFirst(ServerRequest request)
        {
            _queue.AddFirst(request);
            Log($"Add NEW request to queue. Count[{_queue.Count}]", LogType.Log);
        }

        protected void RemoveFromQueue()
        {
            // Removes the request that was sent last, so call it only after it has finished; a
            // request added first meanwhile stays.
            _queue.Remove(_lastRequest);
            Log($"Remove from queue. Count[{_queue.Count}]", LogType.Log);
        }

        public virtual void AddRequest<T>(RequestHelper requestData, System.Action <T> success, System.Action<ServerError> failure = null)
        {
            // Invalid input calls failure with null at once and queues nothing.
            if (requestData == null)
            {
                failure?.Invoke(null);
                return;
            }

            if (string.IsNullOrEmpty(requestData.Uri))
            {
                failure?.Invoke(null);
                return;
            }

            AddToQueue(new ServerRequest(requestData, answer =>
            {
                // If the body does not parse as T, target stays null. For a reference T the
                // success handler then gets null; for a value T the cast throws and is swallowed
                // below, so success is not called.
                object target = null;
                try
                {
                    target = JsonConvert.DeserializeObject<T>(answer.Text);
                }
                catch (Exception)
                {
                    Debug.LogError($"Error with deserialization to {typeof(T)} data: {answer.Text}");
                }

                // Swallowing keeps exceptions from the cast or the caller's handler out of Work,
                // where an uncaught exception would end the coroutine.
                try
                {
                    success?.Invoke((T)target);
                }
                catch (Exception)
                {
                    //ignore
                }
            }, failure));
        }

        protected virtual IEnumerator WaitRequest(RequestHelper requestHelper)
        {
            ServerAnswer result = new ServerAnswer();
            var hasAnswer = false;
            // The Then or Catch branch fills result, and Finally sets hasAnswer after either one,
            // ending the frame-by-frame wait.
            RestClient.Request(requestHelper).Then(response =>
            {
                result.Status = response.StatusCode.ConvertToRequestStatus();
                result.Text = response.Text;
            }).Progress(progress => { onProgress?.Invoke(progress); }).Catch(err =>
            {
                result.Status = RequestStatus.Error;
                // Transport errors are stored as JSON text in the same field
                // ProcessingServerAnswer later parses as a ServerError.
                result.Text = JsonConvert.SerializeObject(ServerHelper.CreateError(err));

                Log(err.Message, LogType.Error);
            }).Finally(() => { hasAnswer = true; });

            while (!hasAnswer) yield return _waitEndFrame;

            // The last yielded value is the ServerAnswer.
            yield return result;
        }

        protected virtual void ProcessingServerAnswer(ServerAnswer serverAnswer, ServerRequest request)
        {
            if (serverAnswer.Status == RequestStatus.Success)
            {
                RemoveFromQueue();
                request.Success?.Invoke(serverAnswer);
                return;
            }

            // If the text does not deserialize as a ServerError, the exception is logged and
            // neither ProcessingServerError nor Failure is called.
            try
            {
                var error = JsonConvert.DeserializeObject<ServerError>(serverAnswer.Text);
                ProcessingServerError(error);
                request.Failure?.Invoke(error);
            }
            catch (Exception exception)
            {
                Log(exception.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Empty hook called for each parsed error before the request's failure handler.
        /// </summary>
        protected virtual void ProcessingServerError(ServerError error)
        {
        }

        protected void Log(string message, LogType logType = LogType.Log)
        {
            // Logs pass the holder as context object.
            if (USE_DEBUG)
                Debug.LogFormat(logType, LogOption.None, _holder, message);
        }
    }
}
