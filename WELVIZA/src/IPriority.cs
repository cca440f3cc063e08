/// <summary>
/// Sort order: lower values come first.
/// </summary>
public interface IPriority
{
    int Priority { get; }
}
