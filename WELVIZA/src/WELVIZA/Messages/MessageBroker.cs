/*
 * Routes each published message to the listeners registered for its exact runtime type, keeping
 * one typed broadcaster per type in a dictionary. Subscribing returns an IDisposable whose Dispose
 * takes the listener out again. Listeners run oldest first; one that throws is logged and, if it
 * left the list size unchanged, removed, and delivery goes on to the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WELVIZA.Messages
{
	public sealed class MessageBroker : IMessageBroker
	{
		private interface IBroadcaster
		{
			void Publish(IMessage message);
		}

		/// <summary>
		/// Adds the listener at the front of the shared list, so newer listeners sit at lower
		/// indices; Dispose removes the first matching entry, which for a duplicate is the newest
		/// one.
		/// </summary>
		private sealed class Subscription<T> : IDisposable
		{
			private readonly IMessageListener<T> _listener;
			private readonly IList<IMessageListener<T>> _listeners;
	
			public Subscription(IMessageListener<T> listener, IList<IMessageListener<T>> listeners)
			{
				_listener = listener;
				_listeners = listeners;
				_listeners.Insert(0, listener);
			}

			public void Dispose()
			{
				_listeners.Remove(_listener);
			}
		}

		private sealed class Broadcaster<T> : IBroadcaster
		{
			private readonly List<IMessageListener<T>> _listeners = new(5);
			
			public IDisposable Subscribe(IMessageListener<T> listener)
			{
				return new Subscription<T>(listener, _listeners);
			}

			void IBroadcaster.Publish(IMessage message)
			{
				// Starts at the last index, the oldest listener, and walks down to zero. Example:
				// subscribing A then B gives [B, A], so A runs before B. The cast succeeds because
				// the dictionary key is typeof(T).
				Publish((T) message, _listeners, _listeners.Count - 1);
			}

			private void Publish(T message, IList<IMessageListener<T>> listeners, int startIndex)
			{
				var index = startIndex;
				var listenersCount = 0;
				
				try
				{
					// A listener subscribed during delivery lands at index 0 and still gets this
					// message when the walk reaches the front.
					while (index >= 0)
					{
						var listener = listeners[index];
						listenersCount = _listeners.Count;
						listener.OnMessage(message);
						// Listeners subscribed during the call went in at index 0 and moved this one up.
						index += Math.Max(0, _listeners.Count - listenersCount) - 1;
					}
				}
				catch (Exception exception)
				{
					Debug.LogException(new Exception($"Can't public message '{typeof(T).Name}'", exception));
					
					// The failing listener is removed only when the list size is unchanged, since
					// otherwise index may not point at it. Example: [C, B, A] with A throwing at
					// index 2 leaves [C, B], index becomes 1 and B runs next.
					if (listenersCount == listeners.Count)
					{
						listeners.RemoveAt(index);
					}
					
					// Moves on past the failed listener also when it disposed its own subscription or
					// subscribed others before throwing.
					index += Math.Max(0, listeners.Count - listenersCount) - 1;
					
					// Resumes the walk inside a new try block, so each later throwing listener is
					// handled the same way.
					Publish(message, _listeners, index);
				}
			}
		}
		
		private readonly Dictionary<Type, IBroadcaster> _broadcasters = new(21);

		public void Publish(IMessage message)
		{
			// Messages whose runtime type never had a subscriber are dropped; listeners subscribed
			// with an interface or base type are not matched.
			if (_broadcasters.TryGetValue(message.GetType(), out var broadcaster) == false)
			{
				return;
			}

			broadcaster.Publish(message);
		}

		public IDisposable Subscribe<T>(IMessageListener<T> listener)
		{
			if (_broadcasters.TryGetValue(typeof(T), out var nativeBroadcaster) == false
			    || (nativeBroadcaster is Broadcaster<T>) == false)
			{
				// Created lazily on the first subscription for this type.
				_broadcasters[typeof(T)] = new Broadcaster<T>();
			}
			
			return ((Broadcaster<T>)_broadcasters[typeof(T)]).Subscribe(listener);
		}
	}
}
