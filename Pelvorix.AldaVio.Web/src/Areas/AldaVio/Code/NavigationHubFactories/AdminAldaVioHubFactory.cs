/*
 * Supplies the AldaVio tab in the project settings group of the Admin route area, at application
 * level. The callback stores the web context and reads the current action from route data. It then
 * builds a status linking to the AdminAldaVio index action at a fixed order of 100. It makes no
 * skip check, so a status is built even without a team. Instead the tab is hidden when the
 * extension flag is set in TempData or when the permission service denies the controller.
 */
using System;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.NavigationHubFactories
{
    public class AdminAldaVioHubFactory
    {
        public static NavigationHub Create()
        {
            return new NavigationHub
            {
                RouteArea = "Admin",
                NavigationLevels = NavigationContextLevels.Application,
                QueryStatusCallback = QueryStatusCallback
            };
        }

        private static NavigationHubStatus QueryStatusCallback(NavigationHub hub, TfsWebContext tfsWebContext, System.Web.Mvc.ControllerBase controller)
        {
            ClientContainer.Instance.Resolve<IContextInitializer>().WebContext = tfsWebContext;
            NavigationHubService navigationHubService = ClientContainer.Instance.Resolve<NavigationHubService>();
            string routeValue = tfsWebContext.RequestContext.RouteData.GetRouteValue("action", "");
            string actionLink = tfsWebContext.Url.Action("index", "AdminAldaVio");
            return new NavigationHubStatus(hub)
            {
                HubGroup = WellKnownHubGroup.ProjectSettings,
                HubGroupDisplayText = navigationHubService.GetHubGroupDisplayText(controller),
                DisplayText = Resources.AldaVioTab,
                Order = 100,
                CommandId = "AldaVioHub",
                Selected = IsTabSelected(controller, routeValue),
                ActionLink = actionLink,
                Hidden = navigationHubService.UtExtensionExists(controller) || !HasPermission(controller)
            };
        }

        private static bool IsTabSelected(System.Web.Mvc.ControllerBase controller, string routeValue)
        {
            // Selected only for the index action of AdminAldaVioController, compared
            // case-insensitively, so "Index" matches but any other action does not.
            return controller is AdminAldaVioController &&
                   StringComparer.OrdinalIgnoreCase.Equals(routeValue, "index");
        }

        private static bool HasPermission(System.Web.Mvc.ControllerBase controller)
        {
            IPermissionService permissionService = ClientContainer.Instance.Resolve<IPermissionService>();
            return permissionService.HasPermission(controller);
        }

    }
}
