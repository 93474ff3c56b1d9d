namespace Pelvorix.AldaVio.Domain.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// False for null and for the empty string; whitespace counts as content.
        /// </summary>
        public static bool IsNotEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
