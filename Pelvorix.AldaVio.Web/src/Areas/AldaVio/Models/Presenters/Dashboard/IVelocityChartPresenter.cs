/*
 * Turns categorized chart data for one area into a categorized chart view model, the contract
 * behind the velocity chart.
 */
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
   public interface IVelocityChartPresenter
   {
      CategorizedChartViewModel GetViewModel(CategorizedChartData categorizedCharData, Area area);
   }
}
