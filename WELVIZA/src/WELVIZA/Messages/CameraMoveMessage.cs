/*
 * Immutable message carrying one Vector3 position to listeners of this type.
 */
using UnityEngine;

namespace WELVIZA.Messages
{
	public readonly struct CameraMoveMessage : IMessage
	{
		public readonly Vector3 Position;
		
		public CameraMoveMessage(Vector3 position)
		{
			this.Position = position;
		}
	}
}
