/*
 * Saves a user's product-management view preferences through the injected Settings object. The
 * preferences are the type of the last child created, the filters for features, children and
 * initiatives, and the board settings. Each action writes one kind of preference and returns an
 * empty result, so the client gets no data back, only the status. Filter values arrive as request
 * parameters and are copied into the matching options object before they are stored.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    using System.Web;
    using System.Web.Mvc;
    using Core.Common;
    using Core.ProductManagement;
    using Domain;
    using Domain.Models;
    using Microsoft.TeamFoundation.Server;
    using Microsoft.TeamFoundation.Server.WebAccess;
    using Microsoft.TeamFoundation.Server.WebAccess.Routing;
    using Core.ProductManagement.Configuration;
    using Core.ProductManagement.Extensions;

    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Collection | NavigationContextLevels.Project)]
    public class ProductManagementSettingsController : ApiControllerBase
    {
        private readonly Settings settings;

        public ProductManagementSettingsController(Settings settings)
        {
            this.settings = settings;   
        }

        public ActionResult LastCreatedChildType(string project, string workItemType)
        {
            this.settings.SetLastCreatedChildType(workItemType);
            return new EmptyResult();
        }

        /// <summary>
        /// visibleStates and hideItemsWithoutDates are stored as received, alongside the area and
        /// iteration strings.
        /// </summary>
        public ActionResult FeatureFilters(string project, string iteration, string area, string[] visibleStates, bool hideItemsWithoutDates)
        {
            this.settings.SetFeatureFilters(new FeatureFilterOptions() { area = area, iteration = iteration, hideItemsWithoutDates = hideItemsWithoutDates, visibleStates = visibleStates });
            return new EmptyResult();
        }

        public ActionResult ChildFilters(string project, string iteration, string area, string hideDone)
        {
            // Any casing of "true" gives true; any other string gives false.
            var hideDoneAsBool = hideDone.EqualToIgnoreCase("true");
            this.settings.SetChildFilters(new ChildFilterOptions() { area = area, iteration = iteration, hideDone = hideDoneAsBool });
            return new EmptyResult();
        }

        public ActionResult InitiativeFilters(string project, string iteration, string area, string[] visibleStates, bool hideItemsWithoutDates)
        {
            this.settings.SetInitiativeFilters(new InitiativeFilterOptions() { area = area, iteration = iteration, hideItemsWithoutDates = hideItemsWithoutDates, visibleStates = visibleStates});
            return new EmptyResult();
        }


        /// <summary>
        /// The BoardSettings object comes from MVC model binding of the request.
        /// </summary>
        public ActionResult BoardSettings(string project, BoardSettings boardSettings)
        {
            this.settings.SetFeatureBoardSettings(boardSettings);
            return new EmptyResult();
        }
    }
}
