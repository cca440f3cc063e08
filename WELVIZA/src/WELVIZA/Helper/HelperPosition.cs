namespace WELVIZA.Helper
{
    /// <summary>
    /// Side of the screen the helper's phrase window is pinned to.
    /// </summary>
    public enum HelperPosition
    {
        Top,
        Bottom,
        Left,
        Right,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
