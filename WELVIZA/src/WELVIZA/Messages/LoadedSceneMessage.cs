/*
 * Immutable message holding a GameSceneSO reference, stored exactly as passed in.
 */
namespace WELVIZA.Messages
{
    public readonly struct LoadedSceneMessage : IMessage
    {
        public readonly GameSceneSO GameSceneSO;

        public LoadedSceneMessage(GameSceneSO gameSceneSO)
        {
            GameSceneSO = gameSceneSO;
        }
    }
}
