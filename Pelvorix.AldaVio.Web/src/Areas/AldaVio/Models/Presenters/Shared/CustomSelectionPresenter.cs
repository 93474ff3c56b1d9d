/*
 * Builds the custom selection view model, made of an iteration tree and an area tree for the
 * current project. The context's current IterationId and AreaId are passed to the helpers that do
 * the conversion.
 */
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Helpers;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared
{
    public class CustomSelectionPresenter : ICustomSelectionPresenter
    {
        /// <summary>
        /// These fields are protected, so subclasses can reach the context and the backlog
        /// repository.
        /// </summary>
        protected readonly IApplicationContext _applicationContext;
        protected readonly IBacklogRepository _backlogRepository;
        private readonly IAreaRepository _areaRepository;

        public CustomSelectionPresenter(IApplicationContext applicationContext, 
                                         IBacklogRepository backlogRepository, 
                                         IAreaRepository areaRepository)
        {
            _applicationContext = applicationContext;
            _backlogRepository = backlogRepository;
            _areaRepository = areaRepository;
        }

        public CustomSelectionViewModel GetCustomSelectionViewModel()
        {
            var customSelectionViewModel = new CustomSelectionViewModel();

            var project = _applicationContext.Project;
            // The iteration tree is built from the backlog repository and receives the project's
            // current iteration id. The area tree below is built the same way from the area
            // repository, using the current area id.
            customSelectionViewModel.Iterations = IterationsHelper.ConvertBacklogsToSelectTreeItem(project, _backlogRepository, _applicationContext.Project.IterationId);
            customSelectionViewModel.Areas = AreasHelper.ConvertAreasToSelectTreeItem(project, _areaRepository, _applicationContext.Project.AreaId);

            return customSelectionViewModel;
        }
    }
}
