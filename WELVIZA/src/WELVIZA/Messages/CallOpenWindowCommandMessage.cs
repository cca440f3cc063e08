/*
 * Same payload as CallCloseWindowCommandMessage; being a separate type, it reaches only its own
 * subscribers.
 */
using WELVIZA.Windows;

namespace WELVIZA.Messages
{
	public readonly struct CallOpenWindowCommandMessage : IMessage
	{
		public readonly WindowPrototype WindowPrototype;
		
		public CallOpenWindowCommandMessage(WindowPrototype windowPrototype)
		{
			WindowPrototype = windowPrototype;
		}
	}
}
