/*
 * Copies the current area and iteration filter selections, plus two on/off filter flags, from the
 * application context into one view model for the fast track filter bar. The class keeps no state
 * of its own and reads the context on every call. The result therefore reflects the filter
 * settings at the moment it is built.
 */
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.FastTrack;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.FastTrack {
    public class FastTrackFilterIterationsAndAreasPresenter : IFastTrackFilterIterationsAndAreasPresenter {
        private readonly IApplicationContext _applicationContext;

        public FastTrackFilterIterationsAndAreasPresenter(IApplicationContext applicationContext) {
            _applicationContext = applicationContext;
        }

        public FilterIterationsAndAreasViewModel GetFilterIterationsAndAreasViewModel() {
            var viewModel = new FilterIterationsAndAreasViewModel {
                AreasFilter = _applicationContext.Filters.GetSelectedAreasFilter(),
                IterationsFilter = _applicationContext.Filters.GetSelectedIterationsFilter(),
                SelectedIterationsAndAreasFilterActivated = _applicationContext.Filters.SelectedIterationsAndAreasFilterActivated(),
                ChildIterationsFilterActived = _applicationContext.Filters.HideBacklogItemsFromOtherIterationsFilterActivated()
            };

            return viewModel;
        }
    }
}
