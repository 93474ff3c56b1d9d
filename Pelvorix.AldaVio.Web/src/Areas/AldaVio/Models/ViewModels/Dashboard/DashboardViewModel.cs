/*
 * Builds the client-side context for the dashboard page. ToClientContext combines a model, built
 * from a fixed feature identifier and the licensing context, with two string dictionaries built
 * fresh on each call: localized labels from GetResources and endpoint URLs from GetActions.
 * Consumers of the ClientContext look values up by the dictionary keys, so renaming a key changes
 * what they find under that name. The widget list, dashboard name and TV mode flag sit alongside
 * these and are not read by ToClientContext.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;
using Resources = Pelvorix.AldaVio.Domain.Properties.Resources;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
    using System.Collections.Generic;
    using System.Threading;
    using Code.Widget;
    using ViewModels.Client;

    public class DashboardViewModel : IClientViewModel
    {
        /// <summary>
        /// Fixed identifier passed as the first argument of the Model built in ToClientContext; it
        /// is the same for every dashboard instance.
        /// </summary>
        private const string CurrentFeatureId = "{1C558E5B-88D1-4042-B299-D01529A2A392}";

        /// <summary>
        /// ToClientContext reads this and calls its ToClientContext to supply the second Model
        /// argument, so it is expected to be assigned first.
        /// </summary>
        public LicensingViewModel LicensingViewModel { get; set; }

	    public bool DashboardTvMode { get; set; }

        public List<WidgetViewModel> WidgetViewModels { get; set; }

        public string DashboardName { get; set; }

        /// <summary>
        /// Rebuilds everything on each call: both dictionaries are new instances, and the Locale
        /// entry reflects the UI culture of the thread making the call.
        /// </summary>
        public ClientContext ToClientContext()
        {
            return new ClientContext
            {
                Model = new Model<string, ClientContext>(
                    CurrentFeatureId,
                    LicensingViewModel.ToClientContext()
                ),
                Resources = GetResources(),
                Actions = GetActions()
            };
        }

        /// <summary>
        /// Static because it depends only on the resource class and the current thread. Each key is
        /// the name exposed to the client; most keys equal the resource property name, but
        /// SprintGoal maps to SprintGoalWidgetTitle. The dictionary is built with a collection
        /// initializer, so a duplicated key throws ArgumentException when the method runs, not at
        /// compile time.
        /// </summary>
        private static Dictionary<string, string> GetResources()
        {
            // Locale, the last entry, is not a resource string but the two-letter ISO language
            // name of Thread.CurrentThread.CurrentUICulture; for example, a thread running with UI
            // culture fr-FR yields fr.
            return new Dictionary<string, string>
            {
                {"RemainingWork", Resources.RemainingWork},
                {"HourBurndown", Resources.HourBurndown},
                {"HoursRemaining", Resources.HoursRemaining},
                {"StoryPointBurndown", Resources.StoryPointBurndown},
                {"StoryPointsRemaining", Resources.StoryPointsRemaining},
                {"BurndownIdealTrend", Resources.BurndownIdealTrend},
                {"BurndownProjectedTrend", Resources.BurndownProjectedTrend},
                {"Date", Resources.Date},
                {"VelocityChart", Resources.VelocityChart},
                {"Velocity", Resources.Velocity},
                {"Iteration", Resources.Iteration},
                {"SunsetGraph", Resources.SunsetGraph},
                {"Mandatory", Resources.Mandatory},
                {"Important", Resources.Important},
                {"Optional", Resources.Optional},
                {"OptimisticTrend", Resources.OptimisticTrend},
                {"PessimisticTrend", Resources.PessimisticTrend},
                {"Planned", Resources.Planned},
                {"DoneSunset", Resources.DoneSunset},
                {"Average", Resources.Average},
                {"Budget", Resources.Budget},
                {"PlannedBudget", Resources.PlannedBudget},
                {"ActualBudget", Resources.ActualBudget},
                {"SunsetCCF", Resources.SunsetCCF},
                {"CompletedSprintsLegend", Resources.CompletedSprintsLegend},
                {"BacklogCompletedLegend", Resources.BacklogCompletedLegend},
                {"ConsumedBudgetLegend", Resources.ConsumedBudgetLegend},
                {"SunsetEVM", Resources.SunsetEVM},
                {"ConfirmWidgetRemoval", Resources.ConfirmWidgetRemoval},
                {"Close", Resources.Close},
                {"RequiredField", Resources.RequiredField},
                {"WorkItemListWidgetTitle", Resources.WorkItemListWidgetTitle},
                {"SprintGoal", Resources.SprintGoalWidgetTitle},
                {"WorkItemStatusWidgetTitle", Resources.WorkItemStatusWidgetTitle},
                {"FeatureStatusWidgetTitle", Resources.FeatureStatusWidgetTitle},
                {"TeamMembersWidgetTitle", Resources.TeamMembersWidgetTitle},
                {"ProjectStatusWidgetTitle", Resources.ProjectStatusWidgetTitle},
                {"ProjectNameWidgetTitle", Resources.ProjectNameWidgetTitle},
                {"EnterTvMode", Resources.EnterTvMode},
                {"ExitTvMode", Resources.ExitTvMode},
				{"Points", Resources.Points},
	            {"Hours", Resources.Hours},
                {"AtLeastOneStateMustBeSelected", Resources.AtLeastOneStateMustBeSelected},
				{"Locale", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName}
	        };
        }

        /// <summary>
        /// Virtual so a subclass can replace or extend the action map; ToClientContext calls it on
        /// every call. Each key equals the action name passed to urlHelper.Action. Most entries
        /// target the Dashboard controller, while GetIterationDetailsEditor and
        /// SaveIterationDetails target IterationDetails and GetMessage targets About.
        /// </summary>
        protected virtual Dictionary<string, string> GetActions()
        {
            // One helper instance is obtained per call and reused for every URL in the map.
            var urlHelper = UrlHelperFactory.GetUrlHelper();

            // Most chart types get a Get…Data, Get…Editor and Save…Settings group of entries.
            // These are followed by shared widget operations such as SavePositions, CreateWidget
            // and RemoveWidget, and by the generic GetData, GetEditor and SaveWidgetSettings. As
            // with the resources, adding a key twice throws ArgumentException at runtime.
            return new Dictionary<string, string>
            {
                {"GetHourBurndownData", urlHelper.Action("GetHourBurndownData", "Dashboard")},
                {"GetHourBurndownEditor", urlHelper.Action("GetHourBurndownEditor", "Dashboard")},
                {"SaveHourBurndownSettings", urlHelper.Action("SaveHourBurndownSettings", "Dashboard")},
                {"GetStoryPointBurndownData", urlHelper.Action("GetStoryPointBurndownData", "Dashboard")},
                {"GetStoryPointBurndownEditor", urlHelper.Action("GetStoryPointBurndownEditor", "Dashboard")},
                {"SaveStoryPointBurndownSettings", urlHelper.Action("SaveStoryPointBurndownSettings", "Dashboard")},
                {"GetVelocityChartData", urlHelper.Action("GetVelocityChartData", "Dashboard")},
                {"GetVelocityChartEditor", urlHelper.Action("GetVelocityChartEditor", "Dashboard")},
                {"SaveVelocityChartSettings", urlHelper.Action("SaveVelocityChartSettings", "Dashboard")},
                {"GetSunsetGraphData", urlHelper.Action("GetSunsetGraphData", "Dashboard")},
                {"GetSunsetGraphEditor", urlHelper.Action("GetSunsetGraphEditor", "Dashboard")},
                {"SaveSunsetGraphSettings", urlHelper.Action("SaveSunsetGraphSettings", "Dashboard")},
                {"GetBudgetGraphData", urlHelper.Action("GetBudgetGraphData", "Dashboard")},
                {"GetBudgetGraphEditor", urlHelper.Action("GetBudgetGraphEditor", "Dashboard")},
                {"SaveBudgetGraphSettings", urlHelper.Action("SaveBudgetGraphSettings", "Dashboard")},
                {"GetSunsetCCFData", urlHelper.Action("GetSunsetCCFData", "Dashboard")},
                {"GetSunsetCCFEditor", urlHelper.Action("GetSunsetCCFEditor", "Dashboard")},
                {"SaveSunsetCCFSettings", urlHelper.Action("SaveSunsetCCFSettings", "Dashboard")},
                {"GetSunsetEVMData", urlHelper.Action("GetSunsetEVMData", "Dashboard")},
                {"GetSunsetEVMEditor", urlHelper.Action("GetSunsetEVMEditor", "Dashboard")},
                {"RefreshWidgetEditor", urlHelper.Action("RefreshWidgetEditor", "Dashboard")},
                {"SaveSunsetEVMSettings", urlHelper.Action("SaveSunsetEVMSettings", "Dashboard")},
                {"GetWorkItemListWidgetData", urlHelper.Action("GetWorkItemListWidgetData", "Dashboard")},
                {"GetWorkItemListWidgetEditor", urlHelper.Action("GetWorkItemListWidgetEditor", "Dashboard")},
                {"SaveWorkItemListWidgetSettings", urlHelper.Action("SaveWorkItemListWidgetSettings", "Dashboard")},
                {"GetSprintGoalData", urlHelper.Action("GetSprintGoalData", "Dashboard")},
                {"GetSprintGoalEditor", urlHelper.Action("GetSprintGoalEditor", "Dashboard")},
                {"SaveSprintGoalSettings", urlHelper.Action("SaveSprintGoalSettings", "Dashboard")},
                {"SavePositions", urlHelper.Action("SavePositions", "Dashboard")},
                {"GetAddWidgetDialog", urlHelper.Action("GetAddWidgetDialog", "Dashboard")},
                {"CreateWidget", urlHelper.Action("CreateWidget", "Dashboard")},
                {"RemoveWidget", urlHelper.Action("RemoveWidget", "Dashboard")},
                {"GetTeams", urlHelper.Action("GetTeams", "Dashboard")},
                {"GetClassification", urlHelper.Action("GetClassification", "Dashboard")},
				{"EnterTvMode", urlHelper.Action("EnterTvMode", "Dashboard")},
				{"ExitTvMode", urlHelper.Action("ExitTvMode", "Dashboard")},
				{"GetIterationDetailsEditor", urlHelper.Action("GetIterationDetailsEditor", "IterationDetails")},
                {"SaveIterationDetails", urlHelper.Action("SaveIterationDetails", "IterationDetails")},
                {"GetMessage", urlHelper.Action("GetMessage", "About")},
                {"PrintWidget", urlHelper.Action("PrintWidget", "Dashboard")},
                {"SaveWidgetSettings", urlHelper.Action("SaveWidgetSettings", "Dashboard")},
                {"GetData", urlHelper.Action("GetData", "Dashboard")},
                {"GetEditor", urlHelper.Action("GetEditor", "Dashboard")},
            };
        }
    }
}
