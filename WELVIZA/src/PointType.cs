/// <summary>
/// Kind of target a collected asset flies to.
/// </summary>
public enum PointType
{
    Collection
}
