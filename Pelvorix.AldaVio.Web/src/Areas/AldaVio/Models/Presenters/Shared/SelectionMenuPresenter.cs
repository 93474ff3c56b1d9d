/*
 * Builds the selection menu view model for the current project. It reads the project configuration
 * through the project's Guid and uses that to decide whether the link-to-feature menu is shown.
 * The iteration and area trees are built by the same helpers as the custom selection, each given
 * the project's current id. Four fixed select-all and select-none style options are added as well.
 */
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Helpers;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared
{
    public class SelectionMenuPresenter : ISelectionMenuPresenter
    {
        private readonly IApplicationContext _applicationContext;
        private readonly IBacklogRepository _backlogRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly IProjectConfigurationService _projectConfigurationService;

        public SelectionMenuPresenter(IApplicationContext applicationContext,
                                       IBacklogRepository backlogRepository,
                                       IAreaRepository areaRepository,
                                       IProjectConfigurationService projectConfigurationService)
        {
            _backlogRepository = backlogRepository;
            _areaRepository = areaRepository;
            _projectConfigurationService = projectConfigurationService;
            _applicationContext = applicationContext;
        }

        public SelectionMenuViewModel GetSelectionMenuViewModel()
        {
            var project = _applicationContext.Project;
            var projectId = project.CurrentProject.Guid;
            // The configuration is looked up by the current project's Guid, with an empty string
            // as the second argument.
            var projectConfig = _projectConfigurationService.GetProjectConfiguration(projectId, string.Empty);

            return new SelectionMenuViewModel()
            {
                ShowLinkToFeatureMenu = projectConfig.IsFeatureWorkItemTypeConfigured(),
                Iterations = IterationsHelper.ConvertBacklogsToSelectTreeItem(project, _backlogRepository, project.IterationId),
                Areas = AreasHelper.ConvertAreasToSelectTreeItem(project, _areaRepository, project.AreaId),
                SelectionMenuItems = GetSelectionMenuItems().ToList(),
                SelectedAreaId = project.AreaId,
            };
        }

        /// <summary>
        /// Yields four options in a fixed order: all, none, all unordered, all ordered. Each Value
        /// string becomes the option value in the rendered select list, while Text comes from
        /// localized resources.
        /// </summary>
        private static IEnumerable<SelectListItem> GetSelectionMenuItems()
        {
            yield return new SelectListItem()
            {
                Text = Resources.SelectAll,
                Value = "selectall"
            };

            yield return new SelectListItem
            {
                Text = Resources.SelectNone,
                Value = "selectnone"
            };

            yield return new SelectListItem
            {
                Text = Resources.SelectAllUnordered,
                Value = "selectallunordered"
            };

            yield return new SelectListItem
            {
                Text = Resources.SelectAllOrdered,
                Value = "selectallordered"
            };
        }
    }
}
