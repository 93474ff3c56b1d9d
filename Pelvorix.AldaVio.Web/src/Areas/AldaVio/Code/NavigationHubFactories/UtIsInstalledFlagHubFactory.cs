/*
 * Supplies a placeholder hub on project and team pages whose callback makes no checks. It returns
 * a disabled, unselected status with two-space labels and command id and an ActionLink of
 * AldaVioIsInstalledFlag. Its order of 999999 sorts it after every other tab order set in these
 * factories.
 */
using Microsoft.TeamFoundation.Server.WebAccess;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.NavigationHubFactories
{
    public class UtIsInstalledFlagHubFactory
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
            return new NavigationHubStatus(hub)
            {
                HubGroupDisplayText = "  ",
                DisplayText = "  ",
                Disabled = true,
                HubGroup = WellKnownHubGroup.Leftmost,
                Order = 999999,
                CommandId = "  ",
                Selected = false,
                ActionLink = "AldaVioIsInstalledFlag"
            };
        }
    }
}
