/*
 * Builds the backlog item configuration view model without arguments.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters
{
    public interface IBacklogItemConfigurationPresenter
    {
        BacklogItemConfigurationViewModel GetBacklogItemConfiguration();
    }
}
