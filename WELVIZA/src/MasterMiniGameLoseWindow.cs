/// <summary>
/// A confirm window with the same two closing buttons and callbacks.
/// </summary>
public class MasterMiniGameLoseWindow : MasterMiniGameConfirmWindow
{
    
}
