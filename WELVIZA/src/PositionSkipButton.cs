/// <summary>
/// Screen corner where a mini-game's skip button is placed.
/// </summary>
public enum PositionSkipButton
{
    BottomRight,
    BottomLeft,
    TopRight,
    TopLeft
}
