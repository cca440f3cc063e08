/*
 * Immutable message holding a PortraitSettings value, stored exactly as passed to the constructor.
 */
namespace WELVIZA.Messages
{
    public readonly struct ShowPortraitCharacterMessage : IMessage
    {
        public readonly PortraitSettings PortraitSettings;
        
        public ShowPortraitCharacterMessage(PortraitSettings settings)
        {
            PortraitSettings = settings;
        }
    }
}
