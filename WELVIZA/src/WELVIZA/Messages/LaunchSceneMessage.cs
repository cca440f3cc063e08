/*
 * Immutable message holding a GameSceneSO reference, stored exactly as passed in.
 */
namespace WELVIZA.Messages
{
    public readonly struct LaunchSceneMessage : IMessage
    {
        public readonly GameSceneSO GameSceneSO;

        public LaunchSceneMessage(GameSceneSO gameSceneSO)
        {
            GameSceneSO = gameSceneSO;
        }
    }
}
