/*
 * Builds the add widget dialog's view model with no arguments.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public interface IAddWidgetDialogPresenter
    {
        AddWidgetDialogViewModel GetAddWidgetDialogViewModel();
    }
}
