/*
 * Returns the feature board's cards for the current team. GetFeatures loads the project
 * configuration, builds the board from the fixed feature board id, and fetches the cards for the
 * given parent. It returns them under a "features" property.
 */
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.FeatureBoard;
using Pelvorix.AldaVio.Core.ConfigurableBoards;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Domain;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.Licensing;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api
{
    [RequireTeam]
    [OutputCache(CacheProfile = "NoCache")]
    [SupportedRouteArea(NavigationContextLevels.Project | NavigationContextLevels.Team)]
    public class FeatureBoardFeaturesController : ApiControllerBase
    {
        private readonly IProjectConfigurationService _projectConfigurationService;
        private readonly IConfigurableBoardFactory _configurableBoardFactory;

        public FeatureBoardFeaturesController(IProjectConfigurationService projectConfigurationService, IConfigurableBoardFactory configurableBoardFactory)
        {
            _projectConfigurationService = projectConfigurationService;
            _configurableBoardFactory = configurableBoardFactory;
        }

        public ActionResult GetFeatures(string project, int? parentId)
        {
            var projectConfiguration = _projectConfigurationService.GetProjectConfiguration(project);
            // The board id is a fixed constant here, unlike BoardCardsController, which parses the
            // id from the request.
            var configurableBoard = _configurableBoardFactory.Get(ProductManagementBoardIds.FeatureBoardId, projectConfiguration);
            // parentId can be null and is passed through unchanged. How null is read is left to
            // the board's GetCards, and the current team id scopes the result.
            var cards = configurableBoard.GetCards(parentId, CurrentTeamId);
            return Json(new { features = cards });
        }
    }
}
