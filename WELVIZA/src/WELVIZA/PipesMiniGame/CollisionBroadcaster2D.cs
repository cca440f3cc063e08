using System;
using UnityEngine;

namespace WELVIZA.PipesMiniGame
{
	/// <summary>
	/// Reports, with itself as sender, when another broadcaster (a neighbour's side or a Point)
	/// starts or stops touching it.
	/// </summary>
	public class CollisionBroadcaster2D : MonoBehaviour
	{
		public event Action<CollisionBroadcaster2D, bool> InCollision;

		private void OnTriggerEnter2D(Collider2D other)
		{
			if (other.TryGetComponent(out CollisionBroadcaster2D _))
				InCollision?.Invoke(this, true);
		}

		private void OnTriggerExit2D(Collider2D other)
		{
			if (other.TryGetComponent(out CollisionBroadcaster2D _))
				InCollision?.Invoke(this, false);
		}
	}
}
