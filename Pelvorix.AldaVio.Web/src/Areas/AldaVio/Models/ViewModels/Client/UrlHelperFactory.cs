using System.Web;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Client
{
    /// <summary>
    /// Builds a URL helper for the current request.
    /// </summary>
    public static class UrlHelperFactory
    {
        public static UrlHelper GetUrlHelper()
        {
            return new UrlHelper(HttpContext.Current.Request.RequestContext);
        }
    }
}
