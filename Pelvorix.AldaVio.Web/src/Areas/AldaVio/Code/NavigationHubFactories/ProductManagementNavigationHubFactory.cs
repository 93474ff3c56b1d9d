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
    public class ProductManagementNavigationHubFactory
    {
        /// <summary>
        /// The hub is offered at project and team level, but the callback still hides it unless a
        /// team is set.
        /// </summary>
        private const NavigationContextLevels AldaVioNavigationLevels =
            NavigationContextLevels.Project | NavigationContextLevels.Team;

        /// <summary>
        /// Creates a Navigation Hub for the extension.
        /// </summary>
        public static NavigationHub Create()
        {
            // The tab's visibility, order and highlight are worked out on each request by the
            // callback rather than fixed here.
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
                // A null status hides the tab when there is no team, or when an earlier step
                // flagged a failed connection in TempData. The cast expects a bool under that key
                // and throws on any other value.
                return null;
            }
            
            // The link always goes to the Index action of ProductManagement.
            var targetUrl = tfsWebContext.Url.Action("index",
                                                     "ProductManagement");
            
            var navigationHubService = new NavigationHubService();

            // The default hub group places the tab in the main navigation. The feature id passed
            // to GetTabOrder must match the one in IsTabSelected.
            var status = new NavigationHubStatus(hub)
            {
                HubGroupDisplayText = Resources.AldaVioTab,
                HubGroup = default(WellKnownHubGroup), // Allow us to be added to the main navigation
                DisplayText = Resources.ProductManagement,
                Order = navigationHubService.GetTabOrder(tfsWebContext, "{86EBDF28-D8DF-4EDE-928C-F23BFC0A8065}"),
                CommandId = "ProductManagementHub",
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
            // This looks up the licence-page action name for this feature's id and compares it
            // with the current route action.
            string pageAction = FeatureConstants.GetFeatureConstant("{86EBDF28-D8DF-4EDE-928C-F23BFC0A8065}");
            
            // When a licence page is shown in place of this feature, the tab stays highlighted so
            // the user can see which feature was blocked.
            if (controller is InvalidLicenseController)
            {
                if (activeAction == pageAction)
                {
                    return true;
                }

                // The user-limit page names the blocked feature in the "feature" request parameter
                // rather than in its action name.
                if (activeAction == "NumberOfUsersExceeded" &&
                    tfsWebContext.RequestContext.HttpContext.Request.Params["feature"] == pageAction)
                {
                    return true;
                }
            }

            // Unlike the other tabs, this one highlights for any action of its controller, not
            // only Index.
            return controller is ProductManagementController;
        }
    }
}
