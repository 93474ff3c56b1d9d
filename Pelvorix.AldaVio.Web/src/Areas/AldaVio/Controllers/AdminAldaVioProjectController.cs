/*
 * Backs the project-level admin pages for AldaVio configuration. Index loads the project through
 * the repository and gives the main admin view its base URLs and the names of the project's
 * visible work item types. The editor and template actions return their views with no model. The
 * missing-column-mapping page reads the project configuration through the configuration service
 * and shows the configured board column mapping field.
 */
using System.Linq;
using System.Web.Mvc;
using Microsoft.TeamFoundation.Server.WebAccess;
using Microsoft.TeamFoundation.Server.WebAccess.Routing;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin.FeatureBoard;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Controllers
{
    /// <summary>
    /// Registered in the Admin area at project level only, so it is reached with a project but no
    /// team in the route.
    /// </summary>
    [SupportedRouteArea("Admin", NavigationContextLevels.Project)]
    public class AdminAldaVioProjectController : AldaVioProjectAdminController
    {
        private readonly IProjectRepository _projectRepository;
        private readonly IProjectConfigurationService _projectConfigurationService;

        public AdminAldaVioProjectController(IApplicationContextInitializer applicationContextInitializer,
            IProjectRepository projectRepository, IProjectConfigurationService projectConfigurationService)
            : base(applicationContextInitializer)
        {
            _projectRepository = projectRepository;
            _projectConfigurationService = projectConfigurationService;
        }

        [HttpGet]
        public ActionResult Index(string project)
        {
            // The route's project name is used directly for the lookup. From its AldaVio
            // configuration, only the names of the visible work item types reach the view.
            var tfsProject = _projectRepository.GetProject(project);

            var configuration = tfsProject.AldaVioConfiguration;

            var visibleWorkItemTypes = configuration.VisibleWorkItemTypes
                                            .Select(x => x.Name)
                                            .ToList();

            // BaseViewUrl points at this controller's Index, while BaseApiUrl is the current Index
            // URL passed through TrimController for use as an API base.
            var model = new ProjectAdminViewModel
            {
                BaseViewUrl = Url.Action("Index", "AdminAldaVioProject"),
                BaseApiUrl = Url.Action("Index").TrimController(),
                ProductBacklogTemplateConfiguration = new ProductBacklogTemplateEditorViewModel
                {
                    VisibleWorkItemTypes = visibleWorkItemTypes
                }
            };

            return View(model);
        }

        /// <summary>
        /// Returns the same-named view without a model.
        /// </summary>
        [HttpGet]
        public ActionResult ProductBacklogTemplateEditor()
        {
            return View();
        }

        [HttpGet]
        public ActionResult FeatureBoardConfigurationEditor()
        {
            return View();
        }

        [HttpGet]
        public ActionResult CardOptionalFieldsTemplate()
        {
            return View();
        }

        [HttpGet]
        public ActionResult FeatureBoardMissingConfiguration()
        {
            return View();
        }

        [HttpGet]
        public ActionResult FeatureBoardMissingBoardColumnMappingField(string project)
        {
            // Reads the configuration for the project with an empty second argument; only
            // BoardColumnMappingField is copied into the view model.
            var projectConfiguration = _projectConfigurationService.GetProjectConfiguration(project, "");

            var viewModel = new MissingBoardColumnMappingFieldViewModel
            {
                BoardColumnMappingField = projectConfiguration.BoardColumnMappingField
            };

            return View(viewModel);
        }

        [HttpGet]
        public ActionResult ProductManagementConfigurationEditor()
        {
            // The view name is given explicitly but equals the action name, so it resolves to the
            // same view as a bare View() call.
            return View("ProductManagementConfigurationEditor");
        }

        /// <summary>
        /// Unlike the other actions, this one carries no HttpGet attribute, so MVC matches it for
        /// any HTTP method.
        /// </summary>
        public ActionResult ProductManagementGeneralEditor()
        {
			return View("ProductManagementGeneralEditor");
		}
	}
}
