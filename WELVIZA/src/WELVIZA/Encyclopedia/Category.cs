namespace WELVIZA.Encyclopedia
{
    /// <summary>
    /// Section of the encyclopedia; the value is the index of its toggle in the window.
    /// </summary>
    public enum Category
    {
        Location,
        Character,
        Item,
        Word
    }
}
