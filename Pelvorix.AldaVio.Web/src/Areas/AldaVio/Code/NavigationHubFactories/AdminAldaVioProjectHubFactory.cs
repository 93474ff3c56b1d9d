/*
 * Supplies the project-level admin AldaVio tab in the project settings group of the Admin route
 * area. The callback stores the web context, reads the current action and links to the
 * AdminAldaVioProject index action at order 100. It uses the same command id as the
 * application-level hub. It makes no permission check and no skip check, so the tab is hidden only
 * when the extension flag is set in TempData.
 */
using System;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.NavigationHubFactories
{
    public class AdminAldaVioProjectHubFactory
    {
        public static NavigationHub Create()
        {
            return new NavigationHub
            {
                RouteArea = "Admin",
                NavigationLevels = NavigationContextLevels.Project,
                QueryStatusCallback = QueryStatusCallback
            };
        }

        private static NavigationHubStatus QueryStatusCallback(NavigationHub hub, TfsWebContext tfsWebContext, System.Web.Mvc.ControllerBase controller)
        {
            ClientContainer.Instance.Resolve<IContextInitializer>().WebContext = tfsWebContext;
            NavigationHubService navigationHubService = ClientContainer.Instance.Resolve<NavigationHubService>();
            string routeValue = tfsWebContext.RequestContext.RouteData.GetRouteValue("action", "");
            string actionLink = tfsWebContext.Url.Action("index", "AdminAldaVioProject");
            return new NavigationHubStatus(hub)
            {
                HubGroup = WellKnownHubGroup.ProjectSettings,
                DisplayText = navigationHubService.GetHubGroupDisplayText(controller),
                Order = 100,
                CommandId = "AldaVioHub",
                Selected = IsTabSelected(controller, routeValue),
                ActionLink = actionLink,
                Hidden = navigationHubService.UtExtensionExists(controller)
            };
        }

        private static bool IsTabSelected(System.Web.Mvc.ControllerBase controller, string routeValue)
        {
            return controller is AdminAldaVioProjectController &&
                   StringComparer.OrdinalIgnoreCase.Equals(routeValue, "index");
        }

    }
}
