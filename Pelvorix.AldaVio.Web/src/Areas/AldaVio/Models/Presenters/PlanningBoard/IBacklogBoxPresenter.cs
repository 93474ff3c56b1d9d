/*
 * Declares the contract that maps backlogs to planning board box view models: a list for the
 * iterations, one for the root backlog and one fast track box.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.PlanningBoard
{
    using System.Collections.Generic;
    using Pelvorix.AldaVio.Domain.Models;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

    public interface IBacklogBoxPresenter
    {
        List<BacklogBoxViewModel> GetIterationsViewModels(List<Backlog> backlogs);

        BacklogBoxViewModel GetRootBacklogViewModel(Backlog backlog);

        FastTrackBoxViewModel GetFastTrackViewModel(Backlog fastTrackBacklog);
    }
}
