/*
 * Supplies the Configuration tab on project and team pages, using the same skip check and
 * web-context set-up as the About tab. It links to the configuration controller's index action
 * with a fixed order of 300. That places it after licensed feature tabs (101 to 107) and
 * unlicensed ones (201 to 207), and just before the About tab when About sits at 301.
 */
using System;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.NavigationHubFactories
{
    public class ConfigurationNavigationHubFactory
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

            // Null suppresses the tab; the conditions are decided in SkipNavigationHubStatus.
            if (navigationHubService.SkipNavigationHubStatus(tfsWebContext, controller))
                return null;

            ClientContainer.Instance.Resolve<IContextInitializer>().WebContext = tfsWebContext;

            string actionLink = tfsWebContext.Url.Action("index", "configuration");

            return new NavigationHubStatus(hub)
            {
                HubGroupDisplayText = navigationHubService.GetHubGroupDisplayText(controller),
                HubGroup = WellKnownHubGroup.Leftmost,
                DisplayText = Resources.ProjectConfiguration,
                Order = 300,
                CommandId = "ConfigurationHub",
                Selected = IsTabSelected(controller),
                ActionLink = actionLink
            };
        }

        private static bool IsTabSelected(System.Web.Mvc.ControllerBase controller)
        {
            // Any action of ConfigurationController selects the tab, because no route value is
            // checked.
            return (controller is ConfigurationController);
        }
    }
}
