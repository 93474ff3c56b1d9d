/*
 * Serves a localization script at a URL ending in localization.js. The ActionName attribute routes
 * that name to Index, which renders a view template as JavaScript.
 */
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Agile;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class ScriptsController : AgileAreaController
    {
        /// <summary>This is required to get cleaner URLs:
        /// /AldaVio/localization.js
        /// </summary>
        [ActionName("localization.js")]
        public ActionResult Index()
        {
            // The template is addressed by its full virtual path, so it does not depend on the
            // default view lookup.
            return JavaScriptFromView("~/Areas/AldaVio/Views/Scripts/localization.js.jft");
        }
    }
}
