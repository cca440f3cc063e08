/// <summary>
/// Scene ids with a meaning of their own.
/// </summary>
public static class GameScenes
{
    /// <summary> No scene. </summary>
    public const int NONE = 0;
}
