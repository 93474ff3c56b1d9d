using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
  /// <summary>
  /// Builds the velocity chart view model; categories are the iteration names and the subtitle is
  /// the area's name.
  /// </summary>
  public class VelocityChartPresenter : CategorizedChartPresenter, IVelocityChartPresenter
  {
    public CategorizedChartViewModel GetViewModel(CategorizedChartData categorizedCharData, Area area)
    {
      var viewModel = GetCategorizedChartViewModel(categorizedCharData);
      viewModel.Title = Resources.VelocityChart;
      viewModel.Subtitle = area.Name;
      return viewModel;
    }
  }
}
