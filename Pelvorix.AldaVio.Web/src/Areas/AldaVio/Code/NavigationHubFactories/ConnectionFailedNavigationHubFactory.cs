/*
 * Decides whether to show a Connection Failed tab on team pages, and records connection failure
 * for the other hubs. The callback stores the web context, loads project activation settings and
 * returns null when there is no team. It also returns null when activation is enabled and the
 * current project is not activated, and in that case it sets the connection-failed flag. It then
 * tries to open the server connection, and only if that attempt throws does it return a status
 * linking to the ConnectionFailed index action. The flag makes hubs that later call
 * SkipNavigationHubStatus with the same controller return null.
 */
using System;
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Domain.Core.Configuration;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.NavigationHubFactories
{
    public class ConnectionFailedNavigationHubFactory
    {
        private const NavigationContextLevels AldaVioNavigationLevels =
            NavigationContextLevels.Project |
            NavigationContextLevels.Team;
        
        public static NavigationHub Create()
        {
            return new NavigationHub
            {
                NavigationLevels = AldaVioNavigationLevels,
                QueryStatusCallback = QueryStatusCallback
            };
        }

        private static NavigationHubStatus QueryStatusCallback(NavigationHub hub, TfsWebContext tfsWebContext, System.Web.Mvc.ControllerBase controller)
        {
            ClientContainer.Instance.Resolve<IContextInitializer>().WebContext = tfsWebContext;

            // The activation lookup runs before the team check, so it happens even when the
            // callback then returns null for a missing team.
            ProjectActivation projectActivation = ClientContainer.Instance.Resolve<IActivatedProjectsRepository>().GetAllActivatedProjects();

            if (tfsWebContext.Team == null) return null;

            NavigationHubService navigationHubService = ClientContainer.Instance.Resolve<NavigationHubService>();

            if (projectActivation.EnableProjectActivation)
            {
                if (!projectActivation.ActivatedProjects.Contains(tfsWebContext.CurrentProjectGuid))
                {
                    // An unactivated project is treated like a failed connection, which hides the
                    // other AldaVio tabs that honour the flag.
                    navigationHubService.SetConnectionFailed(controller, true);
                    return null;
                }
            }

            // True means no tab is needed: either the controller is not a TfsController or the
            // connection opened.
            if (TestConnectionAndCheckIfExtensionMenuExists(navigationHubService, controller))
            {
                return null;
            }

            string routeValue = tfsWebContext.RequestContext.RouteData.GetRouteValue("action", "");
            string actionLink = tfsWebContext.Url.Action("index", "ConnectionFailed");

            return new NavigationHubStatus(hub)
            {
                HubGroupDisplayText = Resources.AldaVioTab,
                HubGroup = WellKnownHubGroup.Leftmost,
                DisplayText = "Connection Failed",
                Order = 100,
                CommandId = "ConnectionFailedHub",
                Selected = IsTabSelected(controller, routeValue),
                ActionLink = actionLink
            };
        }

        private static bool IsTabSelected(System.Web.Mvc.ControllerBase controller, string routeValue)
        {
            return controller is ConnectionFailedController &&
                   StringComparer.OrdinalIgnoreCase.Equals(routeValue, "index");
        }

        /// <summary>
        /// Returns false only when InitializeConnection throws. In that case the exception is
        /// logged through the controller and the connection-failed flag is set before returning.
        /// </summary>
        private static bool TestConnectionAndCheckIfExtensionMenuExists(NavigationHubService navigationHubService,
            System.Web.Mvc.ControllerBase controller)
        {
            var tfsController = controller as TfsController;
            if (tfsController == null) return true;

            TfsTeamProjectCollection tfsTeamProjectCollection;

            try
            {
                Microsoft.TeamFoundation.WorkItemTracking.Client.WorkItemStore workItemStore;
                ApplicationContextInitializer.InitializeConnection(tfsController, out tfsTeamProjectCollection, out workItemStore);
            }
            catch(Exception ex)
            {
                tfsController.LogException(ex);
                navigationHubService.SetConnectionFailed(controller, true);
                return false;
            }

            navigationHubService.CheckIfExtensionMenuExists(controller, tfsTeamProjectCollection);
            return true;
        }

    }
}
