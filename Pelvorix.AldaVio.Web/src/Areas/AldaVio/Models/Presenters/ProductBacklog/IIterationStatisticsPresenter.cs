/*
 * Combines an iteration's statistics with its backlog into the iteration statistics view model
 * used on the product backlog.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Statistics;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
   public interface IIterationStatisticsPresenter
   {
      IterationStatisticsViewModel GetIterationStatisticsViewModel(IIterationStatistics iterationStatistics, Backlog backlog);
   }
}
