namespace Pelvorix.AldaVio.Domain.Core
{
    public static class StringExtension
    {
        /// <summary>
        /// Cuts the text at the first occurrence of the character and trims the rest; text without
        /// the character is only trimmed. "Jane Doe &lt;DOMAIN\jane&gt;" with '&lt;' gives "Jane Doe".
        /// </summary>
        public static string RemoveFromAndTrim(this string value, char character)
        {
            int index = value.IndexOf(character);
            return (index < 0 ? value : value.Substring(0, index)).Trim();
        }
    }
}
