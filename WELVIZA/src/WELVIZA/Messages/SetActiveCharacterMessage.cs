/*
 * Immutable message pairing an active flag with a CharacterPrototype, both stored exactly as
 * passed to the constructor.
 */
namespace WELVIZA.Messages
{
    public readonly struct SetActiveCharacterMessage : IMessage
    {
        public readonly bool IsActive;
        public readonly CharacterPrototype CharacterPrototype;
        
        public SetActiveCharacterMessage(bool isActive, CharacterPrototype characterPrototype)
        {
            IsActive = isActive;
            CharacterPrototype = characterPrototype;
        }
    }
}
