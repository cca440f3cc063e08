/*
 * Immutable message carrying a ClickableObject reference to the listeners of this type.
 */
using WELVIZA.Minigames.Clicker;

namespace WELVIZA.Messages
{
	public readonly struct ClickObjectMessage : IMessage
	{
		public readonly ClickableObject ClickableObject;
		
		public ClickObjectMessage(ClickableObject clickableObject)
		{
			ClickableObject = clickableObject;
		}
	}
}
