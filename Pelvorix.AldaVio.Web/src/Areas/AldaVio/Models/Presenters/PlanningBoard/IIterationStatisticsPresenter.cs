/*
 * Declares the contract that combines iteration statistics with a backlog to produce one iteration
 * statistics view model.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.PlanningBoard
{
    using Pelvorix.AldaVio.Domain.Models;
    using Pelvorix.AldaVio.Domain.Services.Statistics;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

    public interface IIterationStatisticsPresenter
    {
        IterationStatisticsViewModel GetIterationStatisticsViewModel(IIterationStatistics iterationStatistics, Backlog backlog);
    }
}
