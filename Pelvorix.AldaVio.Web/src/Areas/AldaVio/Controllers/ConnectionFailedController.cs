/*
 * Shows the connection-failed page only while the connection still cannot be made: Index retries
 * the connection setup and, when it succeeds, sends the user to the product backlog instead.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using System;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Framework.Client;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Agile;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    [RequireTeam]
    [SupportedRouteArea(NavigationContextLevels.Project)]
    [OutputCache(CacheProfile = "NoCache")]
    public class ConnectionFailedController : AgileAreaController
    {
        public override string AreaName
        {
            get { return "AldaVio"; }
        }

        [HttpGet]
        public ActionResult Index()
        {
            if (TestConnection())
                return RedirectToAction("Index", "ProductBacklog");

            return View();
        }

        /// <summary>
        /// Tries to open the project collection and work item store through
        /// ApplicationContextInitializer and throws away the out values, since only success
        /// matters. An access-check failure or an unauthorized error is logged and yields false,
        /// and any other exception propagates.
        /// </summary>
        private bool TestConnection()
        {
            try
            {
                TfsTeamProjectCollection projectCollection;
                WorkItemStore workItemStore;
                ApplicationContextInitializer.InitializeConnection(this, out projectCollection, out workItemStore);
            }
            catch (AccessCheckException e)
            {
                LogException(e);
                return false;

            }
            catch (Microsoft.TeamFoundation.TeamFoundationServerUnauthorizedException e)
            {
                LogException(e);
                return false;
            }

            return true;
        }
    }
}
