/*
 * Turns burndown chart data into a titled chart view model, building on the shared
 * categorized-chart conversion of the base class. The two public entry points differ only in the
 * title resource they pass to GetBurndownViewModel. That method rejects data without series, runs
 * the base conversion and adds a subtitle. During the conversion the base calls the overrides
 * here, which turn the date categories into tick values and give the known series fixed layer
 * numbers.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
  public class BurndownPresenter : CategorizedChartPresenter, IBurndownPresenter
  {
    public CategorizedChartViewModel GetHourBurndownViewModel(CategorizedChartData burndownPoints, Backlog backlog = null, Area area = null)
    {
      return GetBurndownViewModel(burndownPoints, backlog, area, Resources.HourBurndown);
    }

    public CategorizedChartViewModel GetPointsBurndownViewModel(CategorizedChartData burndownPoints, Backlog backlog = null, Area area = null)
    {
      return GetBurndownViewModel(burndownPoints, backlog, area, Resources.StoryPointBurndown);
    }

    protected override List<object> ConvertCategoriesToViewModel(List<object> categories)
    {
      // Every category must be a DateTime or Cast throws; each one is converted with
      // ToJavascriptTicks and boxed back to object so it fits the base list type.
      return categories.Cast<System.DateTime>().Select(date => date.ToJavascriptTicks()).Cast<object>().ToList();
    }

    protected override SerieViewModel ConvertSeriesToViewModel(Serie serie)
    {
      var viewModel = base.ConvertSeriesToViewModel(serie);

      // A series with any other Id keeps the LayerNumber that the base conversion gave it.
      switch (serie.Id)
      {
        case "burndown":
          viewModel.LayerNumber = 3;
          break;
        case "projection":
          viewModel.LayerNumber = 2;
          break;
        case "ideal":
          viewModel.LayerNumber = 1;
          break;
      }

      return viewModel;
    }

    private CategorizedChartViewModel GetBurndownViewModel(CategorizedChartData burndownPoints, Backlog backlog, Area area, string title)
    {
      if (burndownPoints.Series.Count == 0)
        throw new System.InvalidOperationException(Resources.NoBurndownData);

      var viewModel = GetCategorizedChartViewModel(burndownPoints);
      viewModel.Title = title;
      viewModel.Subtitle = BuildSubtitle(backlog, area);

      return viewModel;
    }

    private static string BuildSubtitle(Backlog backlog, Area area)
    {
      // A subtitle such as "Sprint 4 / Web" is built only when both backlog and area are given; if
      // either is null the subtitle is empty.
      return backlog != null && area != null ? $"{backlog.Name} / {area.Name}" : string.Empty;
    }
  }
}
