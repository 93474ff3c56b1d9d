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
    public class ProductBacklogNavigationHubFactory
    {
        /// <summary>
        /// The hub is offered at project and team level, but the callback hides it when no team is
        /// set.
        /// </summary>
        private const NavigationContextLevels AldaVioNavigationLevels =
            NavigationContextLevels.Project | NavigationContextLevels.Team;

        /// <summary>
        /// Creates a Navigation Hub for the extension.
        /// </summary>
        public static NavigationHub Create()
        {
            // Visibility, order and highlighting are decided per request in the callback.
            return new NavigationHub
                           {
                               NavigationLevels = AldaVioNavigationLevels,
                               QueryStatusCallback = QueryStatusCallback
                           };
        }

        /// <summary>
        /// Provides a manner for querying the current navigation status
        /// of the navigation hub contribution.
        /// </summary>
        /// <param name="hub">The topmost Navigation Element responsible for exposing the overall navigation
        /// structure of the current context.</param>
        /// <param name="tfsWebContext">Provides web access team foundation context</param>
        /// <param name="controller">Provides a reference to the active controller.</param>
        private static NavigationHubStatus QueryStatusCallback(NavigationHub hub,
                                                               TfsWebContext tfsWebContext,
                                                               ControllerBase controller)
        {
            // If not working from a team context do not show the tab
            if (tfsWebContext.Team == null ||
                (controller.TempData.ContainsKey("utConnectionFailed") && (bool)controller.TempData["utConnectionFailed"]))
            {
                // The tab is hidden without a team or after a flagged connection failure. The
                // TempData value must be a bool or the cast throws.
                return null;
            }
            
            var targetUrl = tfsWebContext.Url.Action("index",
                                                     "ProductBacklog");
            
            var navigationHubService = new NavigationHubService();

            // The tab is labelled PlanningBoard while it targets the ProductBacklog controller.
            // The default hub group places it in the main navigation, and the id given to
            // GetTabOrder must match the one in IsTabSelected.
            var status = new NavigationHubStatus(hub)
                             {
                                 HubGroupDisplayText = Resources.AldaVioTab,
                                 HubGroup = default(WellKnownHubGroup), // Allow us to be added to the main navigation
                                 DisplayText = Resources.PlanningBoard,
                                 Order = navigationHubService.GetTabOrder(tfsWebContext, "{EE89CD2B-DC53-4EBD-B006-189045590244}"),
                                 CommandId = "PlanningBoardHub",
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
            string activeAction = tfsWebContext.RequestContext.RouteData.GetRouteValue("action", string.Empty);
            // This is the licence-page action name for this feature's id.
            string pageAction = FeatureConstants.GetFeatureConstant("{EE89CD2B-DC53-4EBD-B006-189045590244}");
            
            // The tab stays lit on a licence page that blocks this feature, so the user sees which
            // feature was denied.
            if (controller is InvalidLicenseController)
            {
                if (activeAction == pageAction)
                {
                    return true;
                }

                // The user-limit page names the feature in a request parameter instead of in its
                // action name.
                if (activeAction == "NumberOfUsersExceeded" &&
                    tfsWebContext.RequestContext.HttpContext.Request.Params["feature"] == pageAction)
                {
                    return true;
                }
            }

            // Only the Index action highlights the tab, ignoring case. A missing action defaults
            // to empty and does not match.
            return controller is ProductBacklogController && activeAction.Equals("index", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
