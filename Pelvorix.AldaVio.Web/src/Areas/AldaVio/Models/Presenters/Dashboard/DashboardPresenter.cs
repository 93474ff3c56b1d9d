/*
 * Builds the dashboard view model from the widget layout saved under a dashboard name, and
 * configures single new widgets on request. GetDashboardViewModel reads the stored layout as JSON
 * through LoadWidgetViewModels. When nothing usable was stored it falls back to one placeholder
 * widget. Each widget then goes through ConfigureWidgetViewModel, which sets size defaults and the
 * print, help and data links by widget type. CreateWidgetViewModel runs the same configuration for
 * one widget with a fresh id, while the application context supplies the saved layout and the TV
 * mode setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Client;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
  /// <summary>
  /// Initializes the dashboard based on the persisted data
  /// </summary>
  public class DashboardPresenter : IDashboardPresenter
  {
    private readonly IApplicationContext applicationContext;
    private readonly ILicensingPresenter licensingPresenter;

    public DashboardPresenter(IApplicationContext applicationContext, ILicensingPresenter licensingPresenter)
    {
      this.applicationContext = applicationContext;
      this.licensingPresenter = licensingPresenter;
    }

    public DashboardViewModel GetDashboardViewModel(string dashboardName)
    {
      return new DashboardViewModel
      {
        LicensingViewModel = licensingPresenter.GetLicensingViewModel("{1C558E5B-88D1-4042-B299-D01529A2A392}"),
        DashboardName = dashboardName,
        DashboardTvMode = applicationContext.View.DashboardTvMode,
        WidgetViewModels = InitializeWidgetViewModels(dashboardName).ToList()
      };
    }

    public WidgetViewModel CreateWidgetViewModel(string type)
    {
      WidgetType widgetType;
      // The return value is ignored: if type does not name a WidgetType (case is ignored),
      // widgetType keeps the enum's default value and is configured as that type.
      Enum.TryParse(type, true, out widgetType);

      // The id is "widget" followed by a new Guid written as 32 digits without hyphens, so every
      // created widget gets a distinct id.
      var widgetViewModel = new WidgetViewModel {Id = "widget" + Guid.NewGuid().ToString("N"), Type = widgetType};
      return ConfigureWidgetViewModel(widgetViewModel, UrlHelperFactory.GetUrlHelper());
    }

    private IEnumerable<WidgetViewModel> InitializeWidgetViewModels(string dashboardName)
    {
      var urlHelper = UrlHelperFactory.GetUrlHelper();

      var widgetViewModels = LoadWidgetViewModels(dashboardName).ToList();
      // An empty result is replaced by the default one-widget list, whether nothing was saved, the
      // JSON could not be read or all entries lacked a type.
      widgetViewModels = widgetViewModels.Any() ? widgetViewModels : BuildDefaultWidgetList().ToList();

      return widgetViewModels.Select(wvm => ConfigureWidgetViewModel(wvm, urlHelper));
    }

    private static WidgetViewModel ConfigureWidgetViewModel(WidgetViewModel widgetViewModel, UrlHelper urlHelper)
    {
      // The print link settings and a height of 2 are set first as defaults; the cases below
      // override them, and the None case clears the print link fields.
      widgetViewModel.PrintLink = "#";
      widgetViewModel.PrintLinkClass = "print";
      widgetViewModel.PrintLinkTooltip = Resources.Print;
      widgetViewModel.DefaultHeight = 2;

      switch (widgetViewModel.Type)
      {
        // The placeholder widget is pinned to row 1, column 1 with width 4, and gets no title and
        // no print link.
        case WidgetType.None:
          widgetViewModel.Title = string.Empty;
          widgetViewModel.Row = 1;
          widgetViewModel.Col = 1;
          widgetViewModel.DefaultWidth = 4;
          widgetViewModel.PrintLink = null;
          widgetViewModel.PrintLinkClass = null;
          widgetViewModel.PrintLinkTooltip = null;
          break;
        case WidgetType.HourBurndownChart:
        case WidgetType.StoryPointBurndownChart:
          widgetViewModel.DefaultWidth = 3;
          AddHelp(widgetViewModel, "return Helpers.redirectToUrl('burndown-graph');");
          break;
        case WidgetType.VelocityChart:
          widgetViewModel.DefaultWidth = 3;
          break;
        case WidgetType.SunsetGraph:
          widgetViewModel.DefaultWidth = 3;
          AddHelp(widgetViewModel, "return Helpers.redirectToUrl('sunset-graph');");
          break;
        case WidgetType.SunsetCCF:
          widgetViewModel.DefaultWidth = 3;
          AddHelp(widgetViewModel, "return Helpers.redirectToUrl('graph-budget-evm');");
          // The data link points to the Configuration controller's
          // IndexWithIterationDetailsSelected action and is built with the UrlHelper passed in.
          widgetViewModel.DataLink = urlHelper.Action("IndexWithIterationDetailsSelected", "Configuration");
          AddBudget(widgetViewModel);
          break;
        case WidgetType.SunsetEVM:
        case WidgetType.BudgetGraph:
          widgetViewModel.DefaultWidth = 2;
          AddHelp(widgetViewModel, "return Helpers.redirectToUrl('graph-budget-evm');");
          widgetViewModel.DataLink = urlHelper.Action("IndexWithIterationDetailsSelected", "Configuration");
          AddBudget(widgetViewModel);
          break;
        case WidgetType.WorkItemList:
          widgetViewModel.DefaultWidth = 2;
          widgetViewModel.DefaultHeight = 4;
          break;
        case WidgetType.SprintGoal:
          widgetViewModel.DefaultWidth = 2;
          widgetViewModel.DataLink = "#";
          widgetViewModel.DataLinkClass = "edit";
          widgetViewModel.DataLinkTooltip = Resources.SprintGoalDataLinkTitle;
          break;
        case WidgetType.WorkItemStatus:
          widgetViewModel.DefaultWidth = 4;
          widgetViewModel.DefaultHeight = 3;
          break;
        case WidgetType.FeatureStatus:
          widgetViewModel.DefaultWidth = 4;
          widgetViewModel.DefaultHeight = 3;
          break;
        case WidgetType.TeamMembers:
          widgetViewModel.DefaultWidth = 3;
          widgetViewModel.DefaultHeight = 2;
          break;
        case WidgetType.ProjectName:
          widgetViewModel.DefaultWidth = 4;
          widgetViewModel.DefaultHeight = 1;
          break;
        case WidgetType.ProjectStatus:
          widgetViewModel.DefaultWidth = 2;
          widgetViewModel.DefaultHeight = 3;
          break;
        default:
          // Any type without a case here, including a newly added WidgetType member, throws, so
          // every widget type must have its own case.
          throw new ArgumentOutOfRangeException();
      }

      return widgetViewModel;
    }

    private static void AddBudget(WidgetViewModel widgetViewModel)
    {
      widgetViewModel.DataLinkClass = "budget";
      widgetViewModel.DataLinkTooltip = Resources.WidgetBudget;
    }

    private static void AddHelp(WidgetViewModel widgetViewModel, string helpLink)
    {
      widgetViewModel.HelpLink = helpLink;
      widgetViewModel.HelpLinkClass = "help";
      widgetViewModel.HelpLinkTooltip = Resources.WidgetHelp;
    }

    private IEnumerable<WidgetViewModel> LoadWidgetViewModels(string dashboardName)
    {
      var widgetPositions = applicationContext.DashboardSettings.GetWidgetPositions(dashboardName);
      // Null or empty saved positions mean that no layout was stored for this dashboard.
      if (string.IsNullOrEmpty(widgetPositions))
      {
        return Enumerable.Empty<WidgetViewModel>();
      }

      try
      {
        var serializer = new JavaScriptSerializer();
        var widgetViewModels = serializer.Deserialize<List<WidgetViewModel>>(widgetPositions);
        // Entries that were deserialized without a type are dropped.
        return widgetViewModels.Where(wvm => wvm.Type != null);
      }
      catch (Exception)
      {
        return Enumerable.Empty<WidgetViewModel>();
      }
    }

    private static IEnumerable<WidgetViewModel> BuildDefaultWidgetList()
    {
      // The default layout is the single None placeholder; its remaining settings come from
      // ConfigureWidgetViewModel.
      yield return new WidgetViewModel {Id = "firstWidget", Type = WidgetType.None, Row = 1, Col = 1};
    }
  }
}
