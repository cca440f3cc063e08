namespace WELVIZA.Windows
{
    /// <summary>
    /// A modal window: its prefab covers the screen, so clicks do not reach the world behind it.
    /// </summary>
    public class BlockWindow : BaseWindow
    {
    }
}
