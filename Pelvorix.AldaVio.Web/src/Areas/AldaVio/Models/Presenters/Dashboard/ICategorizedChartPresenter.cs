/*
 * Maps categorized chart data to a chart view model.
 */
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public interface ICategorizedChartPresenter
    {
        CategorizedChartViewModel GetCategorizedChartViewModel(CategorizedChartData categorizedCharData);
    }
}
