/*
 * Immutable message holding a GameSceneSO reference, stored exactly as passed in.
 */
namespace WELVIZA.Messages
{
    public readonly struct UnloadSceneMessage : IMessage
    {
        public readonly GameSceneSO GameSceneSO;

        public UnloadSceneMessage(GameSceneSO gameSceneSO)
        {
            GameSceneSO = gameSceneSO;
        }
    }
}
