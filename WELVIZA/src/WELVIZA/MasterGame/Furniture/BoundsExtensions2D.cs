/*
 * Keeps a 2D collider inside a limiting collider: CalculatePositionInLimit keeps shifting the
 * candidate position by CalculateDiff's correction, which snaps the first corner of the collider's
 * box found outside the limit onto the limit's nearest point.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WELVIZA.MasterGame.Furniture
{
	public static class BoundsExtensions2D
	{
		private const int MAX_TRY_COUNT = 150;
		
		public static Vector3 CalculatePositionInLimit(Vector3 newPosition, Collider2D collider, Collider2D limits)
		{
			var tryIndex = MAX_TRY_COUNT;
			// This is the offset from the pivot to the box center, so the test box follows the
			// collider when only its pivot is moved.
			var diff = collider.bounds.center - collider.transform.position;
			while (tryIndex-- > 0)
			{
				var bounds = new Bounds(newPosition + diff, collider.bounds.size);
				var correction = CalculateDiff(bounds, limits);
				
				if (correction == default)
					break;
					
				newPosition += correction;
			}

			return newPosition;
		}

		private static Vector3 CalculateDiff(Bounds bounds, Collider2D limits)
		{
			foreach (var point in GetPoints(bounds))
			{
				var closestPoint = limits.ClosestPoint(point);
				// ClosestPoint returns a point inside the limit unchanged, so a gap of 0.1 or more
				// means this corner lies outside.
				var notSameCoordinates = Vector3.Distance(closestPoint, point) >= .1f;
				if (notSameCoordinates)
				{
					var diff = closestPoint - point;
					// z is zeroed so corrections move only in the plane.
					return new Vector3(diff.x, diff.y, 0);
				}
			}

			return default;
		}
		
		private static bool IsPointInWhole(Component limits, Vector2 point)
		{
			var dir = (Vector2) limits.transform.position - point;
			var hits = new RaycastHit2D[10];
			Physics2D.RaycastNonAlloc(point, dir, hits);
			return hits.Count(h => h.collider == limits) % 2 != 0;
		}
		
		private static IEnumerable<Vector2> GetPoints(Bounds bounds)
		{
			return new []
			{
				new Vector2(bounds.min.x, bounds.min.y),
				new Vector2(bounds.max.x, bounds.min.y),
				new Vector2(bounds.max.x, bounds.max.y),
				new Vector2(bounds.min.x, bounds.max.y)
			};
		}
	}
}
