/*
 * Maps a budget model and a backlog onto the dashboard budget graph. The subtitle is the backlog
 * name, "planned" is the root iteration's planned budget and "total" is the total actual budget.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters
{
  public class BudgetGraphPresenter : IBudgetGraphPresenter
  {
    public BudgetGraphViewModel GetBudgetGraphViewModel(BudgetGraphModel budgetGrahModel, Backlog backlog)
    {
      return new BudgetGraphViewModel
      {
        Subtitle = backlog.Name,
        Planned = budgetGrahModel.RootIterationPlannedBudget,
        Total = budgetGrahModel.TotalActualBudget
      };
    }
  }
}
