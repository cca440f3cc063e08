using System;
using UnityEngine;

namespace WELVIZA.Messages
{
    /// <summary>
    /// Static entry point that forwards every Publish and Subscribe call to one shared broker held
    /// in a static field.
    /// </summary>
    public static class MessageUtility
    {
        private static IMessageBroker _messageBroker;
        
        public static void Publish(IMessage message)
        {
            _messageBroker.Publish(message);
        }
        public static IDisposable Subscribe<T>(Action<T> messageHandler) where T : struct, IMessage
        {
            return _messageBroker.Subscribe(messageHandler);
        }

        /// <summary>
        /// Unity runs this at the earliest load stage, before any scene loads, so the broker exists
        /// before scene code publishes; it also replaces any earlier broker and its subscriptions.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void OnSubsystemRegistration()
        {
            _messageBroker = new MessageBroker();
        }
    }
}
