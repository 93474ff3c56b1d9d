namespace Pelvorix.AldaVio.Core.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// False for null, empty and whitespace-only text.
        /// </summary>
        public static bool HasValue(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// False for null and for the empty string; whitespace counts as content.
        /// </summary>
        public static bool IsNotEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
