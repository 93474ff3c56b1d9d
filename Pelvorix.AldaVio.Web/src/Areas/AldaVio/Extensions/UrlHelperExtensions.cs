/*
 * Builds application-relative URLs for images, scripts and stylesheets under the area's Content
 * folder.
 */
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Extensions
{
    public static class UrlHelperExtensions
    {
        /// <summary>
        /// For example, Script("board.js") formats "~/Areas/AldaVio/Content/Scripts/board.js",
        /// which UrlHelper.Content then resolves against the application root.
        /// </summary>
        private const string ContentFormat = "~/Areas/AldaVio/Content/{0}/{1}";

        public static string Image(this UrlHelper urlHelper, string url)
        {
            return FormatUrl(urlHelper, "Images", url);
        }

        public static string Script(this UrlHelper urlHelper, string url)
        {
            return FormatUrl(urlHelper, "Scripts", url);
        }

        public static string StyleSheet(this UrlHelper urlHelper, string url)
        {
            return FormatUrl(urlHelper, "Styles", url);
        }

        private static string FormatUrl(UrlHelper urlHelper, string folder, string url)
        {
            return urlHelper.Content(string.Format(ContentFormat, folder, url));
        }
    }
}
