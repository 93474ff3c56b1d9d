/*
 * Builds a dashboard view model from a dashboard name and a widget view model from a type string.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public interface IDashboardPresenter
    {
        DashboardViewModel GetDashboardViewModel(string dashboardName);
        WidgetViewModel CreateWidgetViewModel(string type);
    }
}
