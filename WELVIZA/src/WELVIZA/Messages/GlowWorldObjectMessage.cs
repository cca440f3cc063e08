/*
 * Immutable message pairing an integer ID with a boolean Value, both stored exactly as passed in.
 */
namespace WELVIZA.Messages
{
    public readonly struct GlowWorldObjectMessage : IMessage
    {
        public readonly int ID;
        public readonly bool Value;

        public GlowWorldObjectMessage(int id, bool value)
        {
            ID = id;
            Value = value;
        }
    }
}
