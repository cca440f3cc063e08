/// <summary>
/// A blank of a make-word word: its correct letter and the blank that shows it.
/// </summary>
public class Blank
{
    public char character;
    public MakeWordBlank blankScript;
}
