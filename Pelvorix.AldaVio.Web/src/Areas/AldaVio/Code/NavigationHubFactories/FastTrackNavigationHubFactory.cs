/*
 * Adds the fast track tab to web access navigation at project and team level. Create wires
 * QueryStatusCallback, which returns null to hide the tab when there is no team or when TempData
 * holds a true "utConnectionFailed" flag. Otherwise its status links to the CustomBoards index
 * action and takes Selected from IsTabSelected. The GUID string serves both for the tab order from
 * NavigationHubService and for the feature constant, so the two must stay in step.
 */
using System;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Framework.Server;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;
using Resources = Pelvorix.AldaVio.Domain.Properties.Resources;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.NavigationHubFactories
{
    public class FastTrackNavigationHubFactory
    {
        private const NavigationContextLevels AldaVioNavigationLevels =
            NavigationContextLevels.Project | NavigationContextLevels.Team;

        public static NavigationHub Create()
        {
            return new NavigationHub
                       {
                           NavigationLevels = AldaVioNavigationLevels,
                           QueryStatusCallback = QueryStatusCallback
                       };
        }

        private static NavigationHubStatus QueryStatusCallback(NavigationHub hub, 
                                                               TfsWebContext tfsWebContext, 
                                                               ControllerBase controller)
        {
            if (tfsWebContext.Team == null ||
                (controller.TempData.ContainsKey("utConnectionFailed") && (bool)controller.TempData["utConnectionFailed"]))
            {
                return null;
            }
            
            // The link targets CustomBoards rather than a controller named after fast track, so
            // IsTabSelected tests for CustomBoardsController to match it.
            var targetUrl = tfsWebContext.Url.Action("index",
                                                     "CustomBoards");

            var navigationHubService = new NavigationHubService();
            
            var status = new NavigationHubStatus(hub)
            {
                HubGroupDisplayText = Resources.AldaVioTab,
                HubGroup = default(WellKnownHubGroup), // Allow us to be added to the main navigation
                DisplayText = Resources.FastTrack,
                Order = navigationHubService.GetTabOrder(tfsWebContext, "{91409993-41D6-438F-AC01-54726BC4261A}"),
                CommandId = "FastTrackHub",
                Selected = IsTabSelected(controller, tfsWebContext),
                ActionLink = targetUrl
            };

            return status;
        }

        /// <summary>
        /// Highlight the contribution to better indicate which tab is active.
        /// </summary>
        /// <param name="controller">The controller that is active.</param>
        /// <param name="tfsWebContext"></param>
        /// <returns></returns>
        static bool IsTabSelected(ControllerBase controller, TfsWebContext tfsWebContext)
        {
            // Reads the route's action value with string.Empty as the fallback, so the final
            // Equals call has a string to work on.
            string activeAction = tfsWebContext.RequestContext.RouteData.GetRouteValue("action", string.Empty);
            string pageAction = FeatureConstants.GetFeatureConstant("{91409993-41D6-438F-AC01-54726BC4261A}");
            
            // When the license check has replaced the page, selection follows the feature instead
            // of the controller. The tab is selected if the action name equals the feature
            // constant, or if the action is NumberOfUsersExceeded and the "feature" request
            // parameter names the constant.
            if (controller is InvalidLicenseController)
            {
                if (activeAction == pageAction)
                {
                    return true;
                }

                if (activeAction == "NumberOfUsersExceeded" &&
                    tfsWebContext.RequestContext.HttpContext.Request.Params["feature"] == pageAction)
                {
                    return true;
                }
            }

            // The comparison ignores case, so "INDEX" on CustomBoardsController selects the tab;
            // any other action on that controller does not.
            return controller is CustomBoardsController && activeAction.Equals("index", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
