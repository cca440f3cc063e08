/*
 * Same payload as CallHelperMessage, but a separate type, so the broker routes it to different
 * listeners.
 */
using WELVIZA.Helper;

namespace WELVIZA.Messages
{
	public readonly struct CallHelperMinigameMessage : IMessage
	{
		public readonly HelperSpeechSO HelperSpeechSO;
		
		public CallHelperMinigameMessage(HelperSpeechSO helperSpeechSO)
		{
			HelperSpeechSO = helperSpeechSO;
		}
	}
}
