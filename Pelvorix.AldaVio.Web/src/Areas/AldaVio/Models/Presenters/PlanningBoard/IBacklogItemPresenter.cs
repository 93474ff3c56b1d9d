/*
 * Declares the contract that maps backlog items to product backlog view models, either a whole
 * BacklogItems collection into a list or a single item.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.PlanningBoard
{
    using System.Collections.Generic;

    using Pelvorix.AldaVio.Domain.Models;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

    public interface IBacklogItemPresenter
    {
        List<BacklogItemViewModel> GetBacklogItemViewModels(BacklogItems backlogItems);

        BacklogItemViewModel GetBacklogItemViewModel(IBacklogItem backlogItem);
    }
}
