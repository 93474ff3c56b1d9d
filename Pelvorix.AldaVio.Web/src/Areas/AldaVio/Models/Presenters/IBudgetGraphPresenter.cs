/*
 * Builds the budget graph view model from a budget graph model and a backlog.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters
{
    public interface IBudgetGraphPresenter
    {
        BudgetGraphViewModel GetBudgetGraphViewModel(BudgetGraphModel budgetGrahModel, Backlog backlog);
    }
}
