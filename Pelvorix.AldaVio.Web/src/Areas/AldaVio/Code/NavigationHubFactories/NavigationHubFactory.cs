/*
 * Builds AldaVio feature tabs from data instead of one class per tab. NavigationHubFactory is
 * registered as a singleton and pairs each NavigationHubDefintion with a NavigationHubImpl, then
 * hands the impl's QueryStatusCallback to a project and team level hub. Every hub it creates
 * therefore shares the context initializer and NavigationHubService it received in its
 * constructor. At query time the impl applies the shared skip check and stores the web context. It
 * then fills the status from the definition, taking the label from the definition's fetcher and
 * the order from licensing through GetTabOrder.
 */
using Castle.Core;
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.NavigationHubFactories
{
    /// <summary>
    /// Implementation behind each AldaVio menu hub
    /// </summary>
    internal class NavigationHubImpl
    {
        private readonly IContextInitializer _contextInitializer;
        private readonly NavigationHubDefintion _definition;
        private readonly NavigationHubService _navigationHubService;

        public NavigationHubImpl(IContextInitializer contextInitializer, NavigationHubDefintion definition,
            NavigationHubService navigationHubService)
        {
            _contextInitializer = contextInitializer;
            _definition = definition;
            _navigationHubService = navigationHubService;
        }

        /// <summary>
        /// Callback called to drive the menu tabs
        /// </summary>
        public NavigationHubStatus QueryStatusCallback(NavigationHub hub, TfsWebContext tfsWebContext,
            System.Web.Mvc.ControllerBase controller)
        {
            if (_navigationHubService.SkipNavigationHubStatus(tfsWebContext, controller))
                return null;

            _contextInitializer.WebContext = tfsWebContext;

            string actionLink = tfsWebContext.Url.Action("index", _definition.ControllerName);

            return new NavigationHubStatus(hub)
            {
                HubGroupDisplayText = _navigationHubService.GetHubGroupDisplayText(controller),
                HubGroup = WellKnownHubGroup.Leftmost,
                DisplayText = _definition.ProductDisplayNameFetcher(),
                Order = _navigationHubService.GetTabOrder(tfsWebContext, _definition.FeatureId),
                CommandId = _definition.CommandName,
                Selected = IsTabSelected(controller, tfsWebContext),
                ActionLink = actionLink
            };
        }

        private bool IsTabSelected(System.Web.Mvc.ControllerBase controller, TfsWebContext tfsWebContext)
        {
            string routeValue = tfsWebContext.RequestContext.RouteData.GetRouteValue("action", "");
            // pageAction is the value FeatureConstants returns for this feature id, and it is
            // compared with the route action.
            string pageAction = FeatureConstants.GetFeatureConstant(_definition.FeatureId);
            // On InvalidLicenseController the tab is selected in two cases, both compared
            // case-sensitively. One is when the action equals pageAction. The other is when the
            // action is NumberOfUsersExceeded and the request's feature parameter equals
            // pageAction.
            if (controller is InvalidLicenseController)
            {
                if (routeValue == pageAction)
                {
                    return true;
                }
                if (routeValue == "NumberOfUsersExceeded"
                    && tfsWebContext.RequestContext.HttpContext.Request.Params["feature"] == pageAction)
                {
                    return true;
                }
            }
            // Otherwise the controller's exact runtime type must equal ControllerType, so a
            // subclass does not match, and the action must be index in any letter case.
            return controller.GetType() == _definition.ControllerType &&
                   routeValue.Equals("index", System.StringComparison.InvariantCultureIgnoreCase);
        }
    }

    /// <summary>
    /// The injectable object used to create AldaVio extenstion menu hubs
    /// </summary>
    [Singleton]
    public class NavigationHubFactory
    {
        private const NavigationContextLevels AldaVioNavigationLevels =
            NavigationContextLevels.Project |
            NavigationContextLevels.Team;

        private readonly IContextInitializer _contextInitializer;
        private readonly NavigationHubService _navService;

        public NavigationHubFactory(IContextInitializer contextInitializer, NavigationHubService navService)
        {
            _contextInitializer = contextInitializer;
            _navService = navService;
        }

        /// <summary>
        /// Creats an AldaVio menu hub given a NavigationHubDefintion
        /// </summary>
        public NavigationHub CreateHub(NavigationHubDefintion hubDefinition)
        {
            var impl = new NavigationHubImpl(_contextInitializer, hubDefinition, _navService);
            return new NavigationHub
            {
                NavigationLevels = AldaVioNavigationLevels,
                QueryStatusCallback = impl.QueryStatusCallback
            };
        }
    }
}
