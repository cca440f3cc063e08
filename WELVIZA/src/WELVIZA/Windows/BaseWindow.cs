using System;
using WELVIZA.Architecture;

namespace WELVIZA.Windows
{
    /// <summary>
    /// Base of every window opened by the WindowManager. The back button closes it while it is
    /// enabled.
    /// </summary>
    public class BaseWindow : BackListenerBehaviour
    {
        /// <summary>
        /// Raised by Close, before the window is destroyed.
        /// </summary>
        public event Action<BaseWindow> onClosed;

        /// <summary>
        /// Called by the WindowManager on the new instance, before WindowOpenedMessage.
        /// </summary>
        public virtual void Initialize()
        {
        }

        public virtual void Close()
        {
            onClosed?.Invoke(this);
        }

        protected override void OnBackButtonClick()
        {
            Close();
        }
    }
}
