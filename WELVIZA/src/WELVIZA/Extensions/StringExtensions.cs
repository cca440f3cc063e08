namespace WELVIZA.Extensions
{
    /// <summary>
    /// String helpers of the game.
    /// </summary>
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
