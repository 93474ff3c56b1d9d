/*
 * Builds the child items popup view model for one parent backlog item.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters
{
    public interface IChildItemsPopupPresenter
    {
        ChildItemsPopupViewModel GetChildItemPopupModel(IBacklogItem parentItem);
    }
}
