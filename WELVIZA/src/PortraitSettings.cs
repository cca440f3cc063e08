/// <summary>
/// How a character's dialogue portrait is shown.
/// </summary>
public struct PortraitSettings
{
    public PortraitPositions position;
    public string animationName;
    public bool isTalking;
    /// <summary> Seconds the talking animation lasts before the idle one; 0 keeps it. </summary>
    public float animationLength;
    public int characterId;
}
