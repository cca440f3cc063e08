/*
 * Immutable message pairing an int character ID with a skin name string for its subscribers.
 */
namespace WELVIZA.Messages
{
	public readonly struct ChangeCharacterSkinMessage : IMessage
	{
		public readonly int CharacterID;
		public readonly string SkinName;
		
		public ChangeCharacterSkinMessage(int characterID, string skinName)
		{
			CharacterID = characterID;
			SkinName = skinName;
		}
	}
}
