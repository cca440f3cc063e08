/*
 * Immutable message carrying a single float progress value to listeners of this type.
 */
namespace WELVIZA.Messages
{
	public readonly struct AddressableDownloadProgressMessage : IMessage
	{
		public readonly float Progress;
		
		public AddressableDownloadProgressMessage(float progress)
		{
			Progress = progress;
		}
	}
}
