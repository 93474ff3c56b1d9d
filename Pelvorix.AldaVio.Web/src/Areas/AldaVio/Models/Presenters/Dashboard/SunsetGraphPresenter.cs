/*
 * Copies the planned and done values by priority and the optimistic and pessimistic trend values
 * of each iteration point into a chart view model. It keeps the point order and truncates
 * iteration names with DashboardHelper.TruncateLabel. The subtitle names both the backlog and the
 * area.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.SunsetGraph;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
  public class SunsetGraphPresenter : ISunsetGraphPresenter
  {
    public SunsetGraphViewModel GetSunsetGraphViewModel(List<SunsetGraphPlannedBacklogPoint> points, Backlog backlog, Area area)
    {
      return new SunsetGraphViewModel
      {
        Subtitle = BuildSubtitle(backlog, area),
        Points = points
          .Select(point => new SunsetGraphPointViewModel
          {
            Label = DashboardHelper.TruncateLabel(point.IterationName),
            DoneImportant = point.DoneImportant,
            DoneMandatory = point.DoneMandatory,
            DoneOptional = point.DoneOptional,
            PlannedImportant = point.PlannedImportant,
            PlannedMandatory = point.PlannedMandatory,
            PlannedOptional = point.PlannedOptional,
            OptimisticTrend = point.OptimisticTrend,
            PessimisticTrend = point.PessimisticTrend,
          })
          .ToList(),
      };
    }

    private static string BuildSubtitle(Backlog backlog, Area area)
    {
      // Both backlog and area are required here, whereas BurndownPresenter falls back to an empty
      // subtitle; the result reads like "Sprint 4 / Web".
      return $"{backlog.Name} / {area.Name}";
    }
  }
}
