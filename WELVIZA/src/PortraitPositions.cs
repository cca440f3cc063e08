/// <summary>
/// Where a dialogue portrait stands on the dialogue scene; Null hides it.
/// </summary>
public enum PortraitPositions
{
    Null,
    Left,
    SmallLeft,
    Right,
    SmallRight,
    LeftBack,
    RightBack,
    OffscreenLeft,
    OffscreenRight
}
