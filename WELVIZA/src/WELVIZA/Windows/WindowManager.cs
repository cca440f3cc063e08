using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Messages;
using SolroLix.Helpers;

namespace WELVIZA.Windows
{
    /// <summary>
    /// Opens and closes windows on command: the prototype's prefab is instantiated under the
    /// windows root, initialized and announced; on close it is announced and destroyed after its animation.
    /// </summary>
    public class WindowManager : SingletonMonoBehaviour<WindowManager>
    {
        [SerializeField] private Transform _windowsRoot;

        private readonly Dictionary<WindowPrototype, BaseWindow> _openedWindows = new Dictionary<WindowPrototype, BaseWindow>();
        private IDisposable[] _disposables;

        private void OnEnable()
        {
            _disposables = new[]
            {
                MessageUtility.Subscribe<CallOpenWindowCommandMessage>(OnMessage),
                MessageUtility.Subscribe<CallCloseWindowCommandMessage>(OnMessage),
            };
        }

        private void OnDisable()
        {
            _disposables?.Dispose();
            _disposables = null;
        }

        /// <summary>
        /// A window already open for the prototype is not opened twice; one destroyed with its
        /// scene is opened again.
        /// </summary>
        private void OnMessage(CallOpenWindowCommandMessage message)
        {
            var prototype = message.WindowPrototype;
            if (_openedWindows.TryGetValue(prototype, out var opened) && opened != null)
                return;

            var window = Instantiate(prototype.Prefab, _windowsRoot);
            _openedWindows[prototype] = window;
            window.onClosed += OnWindowClosed;

            window.Initialize();
            new WindowOpenedMessage(window).Publish();
        }

        private void OnMessage(CallCloseWindowCommandMessage message)
        {
            if (_openedWindows.TryGetValue(message.WindowPrototype, out var window))
                window.Close();
        }

        private void OnWindowClosed(BaseWindow window)
        {
            window.onClosed -= OnWindowClosed;
            foreach (var pair in _openedWindows)
            {
                if (pair.Value != window)
                    continue;
                _openedWindows.Remove(pair.Key);
                break;
            }

            new WindowClosedMessage(window).Publish();
            StartCoroutine(DestroyAfterAnimation(window));
        }

        /// <summary>
        /// A window whose Close starts an animation (a trigger of its animator) is destroyed once that animation ends.
        /// </summary>
        private IEnumerator DestroyAfterAnimation(BaseWindow window)
        {
            var animator = window.GetComponentInChildren<Animator>();
            // The animator takes up the trigger in its update of this frame.
            yield return new WaitForEndOfFrame();
            var state = animator != null ? animator.GetCurrentAnimatorStateInfo(0) : default;
            var left = state.length * (1 - state.normalizedTime);
            if (left > 0)
                yield return new WaitForSeconds(left);
            Destroy(window.gameObject);
        }
    }
}
