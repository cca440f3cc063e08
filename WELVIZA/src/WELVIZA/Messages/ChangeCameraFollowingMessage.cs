/*
 * Immutable message carrying a single bool flag to its listeners.
 */
namespace WELVIZA.Messages
{
	public readonly struct ChangeCameraFollowingMessage : IMessage
	{
		public readonly bool Value;
		
		public ChangeCameraFollowingMessage(bool value)
		{
			Value = value;
		}
	}
}
