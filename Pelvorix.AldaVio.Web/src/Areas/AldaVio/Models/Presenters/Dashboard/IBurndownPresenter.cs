/*
 * Turns categorized chart data into hour or points burndown chart view models; the backlog and
 * area arguments are optional and default to null.
 */
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public interface IBurndownPresenter
    {
        CategorizedChartViewModel GetHourBurndownViewModel(CategorizedChartData burndownPoints, Backlog backlog = null, Area area = null);
        CategorizedChartViewModel GetPointsBurndownViewModel(CategorizedChartData chartData, Backlog backlog = null, Area area = null);
    }
}
