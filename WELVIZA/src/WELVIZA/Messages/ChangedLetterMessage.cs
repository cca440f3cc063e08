/*
 * Immutable message carrying one MakeWordItem reference to listeners of this type.
 */
namespace WELVIZA.Messages
{
	public readonly struct ChangedLetterMessage : IMessage
	{
		public readonly MakeWordItem Item;
		
		public ChangedLetterMessage(MakeWordItem item)
		{
			this.Item = item;
		}
	}
}
