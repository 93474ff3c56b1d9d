/*
 * Supplies the About tab on project and team pages. Create returns a hub whose callback runs with
 * the current web context and controller. The callback returns null when NavigationHubService says
 * to skip. Otherwise it builds a leftmost-group status linking to the about controller's index
 * action. The tab's position comes from GetAboutTabOrder, so it shifts with licensing.
 */
using System;
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.NavigationHubFactories
{
    public class AboutNavigationHubFactory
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
            NavigationHubService navigationHubService = ClientContainer.Instance.Resolve<NavigationHubService>();

            // A null status leaves the tab out for this request: when there is no team, when the
            // connection-failed flag is set, or when the extension flag is set on the home page.
            if (navigationHubService.SkipNavigationHubStatus(tfsWebContext, controller))
                return null;

            ClientContainer.Instance.Resolve<IContextInitializer>().WebContext = tfsWebContext;

            string actionLink = tfsWebContext.Url.Action("index", "about");

            return new NavigationHubStatus(hub)
            {
                HubGroupDisplayText = navigationHubService.GetHubGroupDisplayText(controller),
                HubGroup = WellKnownHubGroup.Leftmost,
                DisplayText = Resources.About,
                Order = navigationHubService.GetAboutTabOrder(tfsWebContext),
                CommandId = "AboutHub",
                Selected = IsTabSelected(controller),
                ActionLink = actionLink
            };
        }
        private static bool IsTabSelected(System.Web.Mvc.ControllerBase controller)
        {
            // Any action of AboutController selects the tab, because no route value is checked.
            return (controller is AboutController);
        }
        
    }
}
