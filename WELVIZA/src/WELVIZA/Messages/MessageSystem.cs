/*
 * Contracts for a publish-subscribe message bus. A broker publishes IMessage values and gives out
 * subscriptions for typed listeners, each returned as an IDisposable.
 */
using System;

namespace WELVIZA.Messages 
{
    /// <summary>
    /// Marks a message; every message is a struct.
    /// </summary>
    public interface IMessage
    {
    }

    public interface IMessageBroker : IMessagePublisher, IMessageReciever
    {
    }

    public interface IMessageListener<in T>
    {
        void OnMessage(T message);
    }

    public interface IMessagePublisher
    {
        void Publish(IMessage message);
    }

    public interface IMessageReciever
    {
        IDisposable Subscribe<T>(IMessageListener<T> listener);
    }
}
