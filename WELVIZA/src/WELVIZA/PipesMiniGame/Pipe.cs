/*
 * Decides whether a pipe counts as connected from collision reports of the CollisionBroadcaster2D
 * components under it. Each side's latest state is kept in a dictionary. A pipe is connected once
 * at least two sides report contact, and OnConnectionChanged fires only when that result flips,
 * which is what PipeGamePlay's Check listens to.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Architecture;

namespace WELVIZA.PipesMiniGame
{
	[RequireComponent(typeof(ElementUI))]
	public class Pipe : BaseMonoBehaviour
	{
		private const int MIN_CONNECTED_SIDES = 2;

		[SerializeField]
		private Element _element;
		[SerializeField]
		private bool _isConnected;

		public event Action OnConnectionChanged;

		public bool IsConnected => _isConnected;
		[field: SerializeField]
		public Shapes Shape { get; private set; }

		/// <summary>
		/// Keys are gathered on each enable; sides found again are reset to false.
		/// </summary>
		private Dictionary<CollisionBroadcaster2D, bool> _collidedSides = new();

		private void OnEnable()
		{
			InitCollidedSides();
			SubscribeOnSidesBroadcast();
		}

		private void OnDisable()
		{
			UnsubscribeOnSidesBroadcast();
		}

		private void SetChildCollisionValue(CollisionBroadcaster2D child, bool onPosition)
		{
			_collidedSides[child] = onPosition;
			Connection();
		}

		private void Connection()
		{
			var connectedCount = _collidedSides.Values.Count(sideCollided => sideCollided == true);
			bool prevConnectionState = _isConnected;

			// Example: sides true, true, false give 2, so the pipe is connected; a third true
			// keeps it connected and raises no event.
			_isConnected = connectedCount >= MIN_CONNECTED_SIDES;

			if (prevConnectionState != _isConnected)
			{
				OnConnectionChanged?.Invoke();
			}
		}

		private void InitCollidedSides()
		{
			var sidesBroadcast = GetComponentsInChildren<CollisionBroadcaster2D>();

			foreach (var item in sidesBroadcast)
			{
				_collidedSides[item] = false;
			}
		}

		private void SubscribeOnSidesBroadcast()
		{
			foreach (var item in _collidedSides.Keys)
			{
				item.InCollision += SetChildCollisionValue;
			}
		}

		private void UnsubscribeOnSidesBroadcast()
		{
			foreach (var item in _collidedSides.Keys)
			{
				item.InCollision -= SetChildCollisionValue;
			}
		}
	}
}
