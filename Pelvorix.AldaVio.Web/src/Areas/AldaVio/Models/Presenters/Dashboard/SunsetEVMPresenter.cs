/*
 * Formats an earned value summary as display strings, with the backlog name as the subtitle.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
  public class SunsetEVMPresenter : ISunsetEVMPresenter
  {
    public SunsetEVMViewModel GetSunsetEVMViewModel(SunsetEVMGraphModel sunsetEVMGraphModel, Backlog backlog)
    {
      return new SunsetEVMViewModel
      {
        Subtitle = backlog.Name,
        BudgetUsed = sunsetEVMGraphModel.BudgetUsed.ToString("C0"),
        TotalBudget = sunsetEVMGraphModel.TotalBudget.ToString("C0"),
        PlannedValue = sunsetEVMGraphModel.PlannedValue.ToString("C0"),
        EarnedValue = sunsetEVMGraphModel.EarnedValue.ToString("C0"),
        CostPerformanceIndex = $"{sunsetEVMGraphModel.CostPerformanceIndex}%",
        SchedulePerformanceIndex = $"{sunsetEVMGraphModel.SchedulePerformanceIndex}%"
      };
    }
  }
}
