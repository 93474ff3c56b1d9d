/*
 * Marks HTML requests for .aspx pages, other than three excluded pages, when each request begins,
 * and later wraps the response output in a PageFilter for the marked requests. BeginRequest stores
 * a flag in HttpContext.Items keyed by this type, and PostRequestHandlerExecute reads it after the
 * page handler has run, so the flag is the only per-request state shared between the two handlers.
 */
using Microsoft.TeamFoundation.WebAccess.Common;
using System;
using System.Text.RegularExpressions;
using System.Web;

namespace Pelvorix.AldaVio.Web.Classes.WebRuntime
{
    /// <summary>
    /// The sole responsibility of this Http module is to inject the FilterModule.
    /// It does this in order to override the current element of the TFS2010 navigation bar,
    /// to match the book mark for the current page (not just the .aspx page id).
    /// </summary>
    public class WebAccessExtensions : IHttpModule
    {
        /// <summary>
        /// The case-insensitive pattern can match anywhere in the path, not only at its end.
        /// </summary>
        private readonly Regex aspxRegex = new Regex(".aspx", RegexOptions.IgnoreCase);

        #region IHttpModule Members

        public void Init(HttpApplication context)
        {
            context.BeginRequest += HandleContextBeginRequest;
            context.PostRequestHandlerExecute += AttachPageFilter;
        }

        static private void AttachPageFilter(object sender, EventArgs e)
        {
            // Only handlers whose string form starts with "asp" are filtered, so the flag alone
            // does not trigger wrapping.
            if (HttpContext.Current.CurrentHandler.ToString().ToLowerInvariant().StartsWith("asp"))
            {
                var requestCulture = TSWAContext.Current.Preferences.CurrentUICulture;
                var response = HttpContext.Current.Response;

                if (HttpContext.Current.Items[typeof(WebAccessExtensions)] != null)
                {
                    // The existing filter is passed in, so earlier filters stay in the output
                    // chain.
                    response.Filter = new PageFilter(response.Filter, requestCulture, (HttpApplication)sender);
                }
            }
        }

        private void HandleContextBeginRequest(object sender, EventArgs e)
        {
            var request = HttpContext.Current.Request;

            if (IsTabContainer(request))
            {
                var response = HttpContext.Current.Response;

                // At BeginRequest the content type is usually still the default "text/html", so
                // this rarely excludes a request.
                if (response.ContentType == "text/html")
                {
                    HttpContext.Current.Items[typeof(WebAccessExtensions)] = true;
                }
            }
        }

        private bool IsTabContainer(HttpRequest request)
        {
            return aspxRegex.IsMatch(request.FilePath) && !IsExcludedPage(request);
        }

        private static bool IsExcludedPage(HttpRequest request)
        {
            // Substring checks make, for example, "/tfs/Print.aspx" excluded.
            return request.FilePath.ToLower().Contains("hourburndown.aspx") ||
                   request.FilePath.ToLower().Contains("print.aspx") ||
                   request.FilePath.ToLower().Contains("storypointburndown.aspx");
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
