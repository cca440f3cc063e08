/*
 * Immutable message carrying one Target reference to its listeners.
 */
using WELVIZA.Minigames;

namespace WELVIZA.Messages
{
	public readonly struct ClickOnTargetMessage : IMessage
	{
		public readonly Target Target;
		
		public ClickOnTargetMessage(Target target)
		{
			Target = target;
		}
	}
}
