/*
 * Serves the admin AJAX endpoints for the feature board's configuration. Every action first loads
 * the project configuration by project name, and the read and save actions then fetch the feature
 * board from the board factory using the fixed feature board id. Reading asks the admin service
 * for the board's configuration status and returns the editable model only for statuses it does
 * not answer with a flag. A separate endpoint creates the column mapping field, and saving
 * deserializes posted JSON and hands it to the board.
 */
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Newtonsoft.Json;
using Pelvorix.AldaVio.Core;
using Pelvorix.AldaVio.Core.ConfigurableBoards;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Configuration;
using Pelvorix.AldaVio.Core.ConfigurableBoards.Model;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.FeatureBoard;
using Pelvorix.AldaVio.Core.ProductBacklog;
using Pelvorix.AldaVio.Core.ProductBacklog.Templates;
using Pelvorix.AldaVio.Core.ProductManagement;
using Pelvorix.AldaVio.Core.ProductManagement.Configuration;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.api;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.BacklogItemTemplate;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.FeatureBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers.admin
{
    [SupportedRouteArea("Admin", NavigationContextLevels.Project | NavigationContextLevels.Team)]
    [OutputCache(CacheProfile = "NoCache")]
    public class FeatureBoardConfigurationAdminController : ApiControllerBase
    {
        private readonly IConfigurableBoardFactory _configurableBoardFactory;
        private readonly IProjectConfigurationService _projectConfiguration;
        private readonly IBoardAdminService _boardAdminService;
        
        public FeatureBoardConfigurationAdminController(IBoardAdminService boardAdminService, IConfigurableBoardFactory configurableBoardFactory, IProjectConfigurationService projectConfiguration)
        {
            _boardAdminService = boardAdminService;
            _configurableBoardFactory = configurableBoardFactory;
            _projectConfiguration = projectConfiguration;
        }

        [HttpGet]
        public ActionResult GetConfiguration(string project)
        {
            var config = _projectConfiguration.GetProjectConfiguration(project);
            var featureBoard = _configurableBoardFactory.Get(ProductManagementBoardIds.FeatureBoardId, config);
            // The status decides the response: fully configured and needs-updating each return a
            // fixed true flag in a different result type, and any other status falls through to
            // the edit model below.
            BoardAdminConfigurationStatus status = _boardAdminService.IsConfigured(config, featureBoard);

            switch (status)
            {
                case BoardAdminConfigurationStatus.FullyConfigured:
                    return Json(new AdminGetConfigurationAjaxResult<bool>(true));
                case BoardAdminConfigurationStatus.ConfigurationNeedsUpdating:
                    return Json(new AdminGetConfigurationErrorAjaxResult<bool>(true));
            }

            // Only statuses other than the two handled above reach this point, and the client then
            // receives the bare edit model rather than a wrapped result.
            BoardConfigurationEditModel model = featureBoard.GetBoardConfigurationEditModel();
            return Json(model);
        }

        [HttpGet]
        public ActionResult CreateBoardColumnMappingField(string project)
        {
            var config = _projectConfiguration.GetProjectConfiguration(project);
            // The response always carries true because nothing returned by the service is
            // inspected here, so a failure can only surface as a thrown exception.
            _boardAdminService.CreateBoardColumnMappingField(config);
            return Json(new BoardColumonMappingFieldCreationAjaxResult<bool>(true));
        }

        [HttpPost]
        public ActionResult SaveConfiguration(string project, string configuration)
        {
            // The configuration arrives as a JSON string and is deserialized before any board
            // lookup, so malformed JSON throws here before the project configuration is read.
            var boardConfiguration = JsonConvert.DeserializeObject<BoardConfiguration>(configuration);

            var config = _projectConfiguration.GetProjectConfiguration(project);
            var featureBoard = _configurableBoardFactory.Get(ProductManagementBoardIds.FeatureBoardId, config);
            SaveResult saveResult = featureBoard.Save(boardConfiguration);
            return Json(saveResult);
        }
    }
}
