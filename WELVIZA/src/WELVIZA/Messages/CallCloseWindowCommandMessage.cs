/*
 * Immutable message that carries only a window prototype to its subscribers.
 */
using WELVIZA.Windows;

namespace WELVIZA.Messages
{
	public readonly struct CallCloseWindowCommandMessage : IMessage
	{
		public readonly WindowPrototype WindowPrototype;
		
		public CallCloseWindowCommandMessage(WindowPrototype windowPrototype)
		{
			WindowPrototype = windowPrototype;
		}
	}
}
