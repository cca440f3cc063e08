/*
 * Base component that calls the abstract OnBackButtonClick for each BackButtonClickMessage while
 * enabled. It subscribes in OnEnable and disposes the subscription in OnDisable, so overrides of
 * those two methods must call the base to keep this pairing.
 */
using System;
using WELVIZA.Messages;

namespace WELVIZA.Architecture
{
    public abstract class BackListenerBehaviour : BaseMonoBehaviour
    {
        private IDisposable _disposable;

        protected abstract void OnBackButtonClick();

        protected virtual void OnEnable()
        {
            _disposable = MessageUtility.Subscribe<BackButtonClickMessage>(OnMessage);
        }

        protected virtual void OnDisable()
        {
            _disposable?.Dispose();
            _disposable = null;
        }

        private void OnMessage(BackButtonClickMessage message)
        {
            OnBackButtonClick();
        }
    }
}
