/*
 * Immutable message wrapping a FallinObjectTrigger reference for listeners subscribed to this
 * struct type.
 */
namespace WELVIZA.Messages
{
	public readonly struct CharacterCallbackMessage : IMessage
	{
		public readonly FallinObjectTrigger FallinObjectTrigger;

		public CharacterCallbackMessage(FallinObjectTrigger fallinObjectTrigger)
		{
			this.FallinObjectTrigger = fallinObjectTrigger;
		}
	}
}
