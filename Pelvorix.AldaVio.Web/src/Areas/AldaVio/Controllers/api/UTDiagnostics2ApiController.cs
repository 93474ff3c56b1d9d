/*
 * Answers a team-scoped request with a fixed JSON object from an MVC controller built on the agile
 * area base class, with output caching set to the NoCache profile.
 */
using System.Web.Mvc;
using Microsoft.TeamFoundation.Common;
using Microsoft.TeamFoundation.Server;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Agile;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    /// <summary>
    /// The AldaVio diagnostics API controller.
    /// </summary>
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class UTDiagnostics2ApiController : AgileAreaController
    {

        public ActionResult GetNothing()
        {
            // Without AllowGet, MVC's Json result would refuse to send this payload in answer to a
            // GET request.
            return base.Json(new { data = "allo" }, JsonRequestBehavior.AllowGet);
        }

     
    }
}
