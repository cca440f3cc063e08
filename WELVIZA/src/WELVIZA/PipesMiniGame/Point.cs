/*
 * Marker that requires a CollisionBroadcaster2D; its empty OnEditorValidate override skips the
 * base class's editor validation.
 */
using UnityEngine;
using WELVIZA.Architecture;

namespace WELVIZA.PipesMiniGame
{
	[RequireComponent(typeof(CollisionBroadcaster2D))]
	public class Point : BaseMonoBehaviour
	{
		protected override void OnEditorValidate()
		{
		}
	}
}
