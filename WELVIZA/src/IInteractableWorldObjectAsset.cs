/// <summary>
/// World object the player interacts with by clicking.
/// </summary>
public interface IInteractableWorldObjectAsset : IGameAsset
{
}
