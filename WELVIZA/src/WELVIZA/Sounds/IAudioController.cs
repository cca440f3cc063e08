namespace WELVIZA.Sounds
{
    /// <summary>
    /// The game's controller interface: the shared one, handed out by the game's sound manager.
    /// </summary>
    public interface IAudioController : SolroLix.Sounds.IAudioController
    {
    }
}
