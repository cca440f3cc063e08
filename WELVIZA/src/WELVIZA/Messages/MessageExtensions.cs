/*
 * Shortcuts over the message system: a message can publish itself through MessageUtility, an
 * IMessageReciever can subscribe with a plain delegate, and a batch of subscriptions can be
 * disposed together.
 */
using System;
using System.Collections.Generic;

namespace WELVIZA.Messages
{
    public static class MessageExtensions
    {
        public static void Publish(this IMessage self)
        {
            MessageUtility.Publish(self);
        }

        public static IDisposable Subscribe<T>(this IMessageReciever self, Action<T> action) where T : struct, IMessage
        {
            // Wraps the delegate in a listener, and the returned IDisposable is what later ends
            // this subscription.
            var listener = new ActionListener<T>(action);
            return self.Subscribe(listener);
        }

        public static void Dispose(this IEnumerable<IDisposable> self)
        {
            // Disposes in enumeration order; if one Dispose throws, the remaining subscriptions
            // are not disposed.
            foreach (var subscription in self)
            {
                subscription.Dispose();
            }
        }

        /// <summary>
        /// Adapts an Action&lt;T&gt; to IMessageListener&lt;T&gt; by passing each message to the
        /// delegate unchanged.
        /// </summary>
        private sealed class ActionListener<T> : IMessageListener<T>
        {
            private readonly Action<T> _action;

            public ActionListener(Action<T> action)
            {
                _action = action;
            }

            public void OnMessage(T message)
            {
                _action.Invoke(message);
            }
        }
    }
}
