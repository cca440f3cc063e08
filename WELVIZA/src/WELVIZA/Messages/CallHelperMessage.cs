/*
 * Immutable message carrying one HelperSpeechSO reference to listeners subscribed to this type.
 */
using WELVIZA.Helper;

namespace WELVIZA.Messages
{
	public readonly struct CallHelperMessage : IMessage
	{
		public readonly HelperSpeechSO HelperSpeechSO;
		
		public CallHelperMessage(HelperSpeechSO helperSpeechSO)
		{
			HelperSpeechSO = helperSpeechSO;
		}
	}
}
