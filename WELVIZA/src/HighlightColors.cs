/// <summary>
/// Editor label colour of a dialogue command.
/// </summary>
public enum HighlightColors
{
    None,
    Green,
    Yellow,
    Red,
    Blue
}
