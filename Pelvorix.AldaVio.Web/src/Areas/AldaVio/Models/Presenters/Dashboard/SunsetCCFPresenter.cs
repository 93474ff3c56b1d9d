/*
 * Maps the points of an iteration-by-iteration budget chart to view-model points and keeps their
 * order. The three percentages pass through unchanged, each iteration name is shortened with
 * DashboardHelper.TruncateLabel, and the backlog supplies only the subtitle.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
  public class SunsetCCFPresenter : ISunsetCCFPresenter
  {
    public SunsetCCFViewModel GetSunsetCCFViewModel(IList<SunsetCCFPoint> points, Backlog backlog)
    {
      var viewModel = new SunsetCCFViewModel();
      viewModel.Subtitle = backlog.Name;
      // ToList copies the mapped points, so the view model holds a finished list instead of a lazy
      // query over the caller's list.
      viewModel.Points = points.Select(MapModelToViewModel).ToList();
      return viewModel;
    }

    private static SunsetCCFPointViewModel MapModelToViewModel(SunsetCCFPoint point)
    {
      return new SunsetCCFPointViewModel
      {
        Label = DashboardHelper.TruncateLabel(point.IterationName),
        BacklogCompletedPercentage = point.BacklogCompletedPercentage,
        CompletedSprintsPercentage = point.CompletedSprintsPercentage,
        ConsumedBudgetPercentage = point.ConsumedBudgetPercentage
      };
    }
  }
}
