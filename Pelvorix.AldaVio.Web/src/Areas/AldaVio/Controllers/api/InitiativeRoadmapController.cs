/*
 * Serves the roadmap's initiatives for the current team as JSON. The project name passed in
 * chooses the project configuration used for the query.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    using System.Web.Mvc;
    using Core.Configuration;
    using Core.ProductManagement;
    using Domain;
    using Microsoft.TeamFoundation.Server.WebAccess;
    using Microsoft.TeamFoundation.Server.WebAccess.Routing;

    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Collection | NavigationContextLevels.Project)]
    public class InitiativeRoadmapController : ApiControllerBase
    {
        private readonly ProductManagementQueryService _queryService;
        private readonly IProjectConfigurationService _projectConfigurations;

        public InitiativeRoadmapController(ProductManagementQueryService queryService, 
            IProjectConfigurationService projectConfigurations)
        {
            this._queryService = queryService;
            this._projectConfigurations = projectConfigurations;
        }

        /// <summary>
        /// The result is wrapped as an "initiatives" property, and GET requests are allowed through
        /// the base Json helper.
        /// </summary>
        public ActionResult LoadInitiatives(string project)
        {
            var configuration = _projectConfigurations.GetProjectConfiguration(project);
            var initiatives = _queryService.GetRoadMapInitiatives(configuration, this.CurrentTeamId);

            return this.Json(new {initiatives});
        }
    }
}
