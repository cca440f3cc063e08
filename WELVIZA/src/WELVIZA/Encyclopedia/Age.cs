namespace WELVIZA.Encyclopedia
{
    /// <summary>
    /// Era of an article, collection or epoch; Master holds the hobby content outside the eras, the
    /// eras follow in order from 1.
    /// </summary>
    public enum Age
    {
        Master,
        First,
        Second,
        Third,
        Fourth
    }
}
