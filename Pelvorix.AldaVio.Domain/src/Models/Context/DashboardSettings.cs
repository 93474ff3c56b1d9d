/*
 * Stores each dashboard widget's configuration, such as the project, team, iteration and area a
 * chart shows, in either the user's personal settings or the shared team settings. Every widget
 * value is stored under "{widgetId}/{settingName}" and routed by the dashboard name. Exactly "my"
 * goes to the inherited personal ReadSetting and WriteSetting; any other name goes to the team
 * store on ITfsStorage. An instance made by the constructor has no widget id, so only the
 * widget-position methods work on it. Callers first call GetWidgetSettings(widgetId) and use the
 * returned instance for widget values. Unset values fall back to a caller-given default or to a
 * fixed one such as -1, 0, false or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Services.Licensing;
using Newtonsoft.Json;

namespace Pelvorix.AldaVio.Domain.Models.Context {
	public class DashboardSettings : UserSettings, IDashboardSettings, IDashboardWidgetSettings {
		/// <summary>
		/// This key is not prefixed with a widget id, so each store keeps a single layout string
		/// for the whole dashboard rather than one per widget.
		/// </summary>
		private const string DashboardWidgetPositionsKey = "dashboardWidgetPositions";

		/// <summary>
		/// Hour burndown setting names. BuildWidgetKey prefixes each with the widget id, so every
		/// hour burndown widget reuses these names without sharing values. Changing a string here
		/// makes values already saved under the old name unreachable, and the getters then return
		/// their defaults.
		/// </summary>
		private const string HourBurndownProjectKey = "hourBurndownProject";
		private const string HourBurndownTeamKey = "hourBurndownTeam";
		private const string HourBurndownIgnoreTeamClassificationKey = "hourBurndownIgnoreTeamClassificationKey";
		private const string HourBurndownIterationIdKey = "hourBurndownIterationId";
		private const string HourBurndownAreaIdKey = "hourBurndownAreaId";
		/// <summary>
		/// Previous iteration and area ids have names separate from the current ones, so writing
		/// the current id never overwrites them. Both read as -1 until set.
		/// </summary>
		private const string HourBurndownPreviousIterationIdKey = "hourBurndownPreviousIterationId";
		private const string HourBurndownPreviousAreaIdKey = "hourBurndownPreviousAreaId";

		/// <summary>
		/// Story point burndown names mirror the hour burndown group one for one but with distinct
		/// strings, so the two widget kinds never read each other's values.
		/// </summary>
		private const string StoryPointBurndownProjectKey = "storyPointBurndownProject";
		private const string StoryPointBurndownTeamKey = "storyPointBurndownTeam";
		private const string StoryPointBurndownIgnoreTeamClassificationKey = "storyPointBurndownIgnoreTeamClassificationKey";
		private const string StoryPointBurndownIterationIdKey = "storyPointBurndownIterationId";
		private const string StoryPointBurndownAreaIdKey = "storyPointBurndownAreaId";
		private const string StoryPointBurndownPreviousIterationIdKey = "storyPointBurndownPreviousIterationId";
		private const string StoryPointBurndownPreviousAreaIdKey = "storyPointBurndownPreviousAreaId";

        /// <summary>
        /// Velocity chart names. Unlike the burndown groups, these keep a list of iterations and a
        /// single area instead of one iteration id and one area id.
        /// </summary>
        private const string VelocityChartProjectKey = "velocityChartProject";
		private const string VelocityChartTeamKey = "velocityChartTeam";
		private const string VelocityChartIgnoreTeamClassificationKey = "velocityChartIgnoreTeamClassificationKey";
		/// <summary>
		/// The selected iterations are saved as one comma-separated string, which
		/// GetVelocityChartSelectedIterations splits back into integers.
		/// </summary>
		private const string VelocityChartSelectedIterationsKey = "velocityChartSelectedIterations";
		private const string VelocityChartSelectedAreaKey = "velocityChartSelectedArea";

		/// <summary>
		/// The sunset graph stores a root iteration id rather than a current iteration id, plus an
		/// area id. The CCF, EVM and budget groups below have no area name at all.
		/// </summary>
		private const string SunsetGraphProjectKey = "sunsetGraphProject";
		private const string SunsetGraphTeamKey = "sunsetGraphTeam";
		private const string SunsetGraphIgnoreTeamClassificationKey = "sunsetGraphIgnoreTeamClassificationKey";
		private const string SunsetGraphRootIterationIdKey = "sunsetGraphRootIterationId";
		private const string SunsetGraphAreaIdKey = "sunsetGraphAreaId";

		private const string SunsetCCFProjectKey = "sunsetCCFProject";
		private const string SunsetCCFTeamKey = "sunsetCCFTeam";
		private const string SunsetCCFIgnoreTeamClassificationKey = "sunsetCCFIgnoreTeamClassificationKey";
		private const string SunsetCCFRootIterationIdKey = "sunsetCCFRootIterationId";

		private const string SunsetEVMProjectKey = "sunsetEVMProject";
		private const string SunsetEVMTeamKey = "sunsetEVMTeam";
		private const string SunsetEVMIgnoreTeamClassificationKey = "sunsetEVMIgnoreTeamClassificationKey";
		private const string SunsetEVMRootIterationIdKey = "sunsetEVMRootIterationId";

		private const string BudgetGraphProjectKey = "budgetGraphProject";
		private const string BudgetGraphTeamKey = "budgetGraphTeam";
		private const string BudgetGraphIgnoreTeamClassificationKey = "budgetGraphIgnoreTeamClassificationKey";
		private const string BudgetGraphIterationIdKey = "budgetGraphIterationId";

        /// <summary>
        /// The work item list and sprint goal groups follow the same project, team,
        /// ignore-classification and iteration pattern. Only the work item list adds an area id.
        /// </summary>
        private const string WorkItemListProjectKey = "workItemListProject";
		private const string WorkItemListTeamKey = "workItemListTeam";
		private const string WorkItemListIgnoreTeamClassificationKey = "workItemListIgnoreTeamClassificationKey";
		private const string WorkItemListIterationIdKey = "workItemListIterationId";
		private const string WorkItemListAreaIdKey = "workItemListAreaId";

		private const string SprintGoalProjectKey = "sprintGoalProject";
		private const string SprintGoalTeamKey = "sprintGoalTeam";
		private const string SprintGoalIgnoreTeamClassificationKey = "sprintGoalIgnoreTeamClassificationKey";
		private const string SprintGoalIterationIdKey = "sprintGoalIterationId";

        /// <summary>
        /// This field is null on instances from the public constructor. Within this class it is
        /// assigned only by the object initializer in GetWidgetSettings.
        /// </summary>
        private string currentWidgetId;
		private readonly ITfsStorage tfsStorage;

		/// <summary>
		/// Every widget-scoped key passes through this getter, so a widget read or write with no
		/// widget id throws AldaVioException. Without the guard, such a call would silently use a
		/// key like "/hourBurndownProject".
		/// </summary>
		private string CurrentWidgetId {
			get {
				if (String.IsNullOrEmpty(currentWidgetId))
					throw new AldaVioException("You must set the current widget id before accessing the widget settings.");
				return currentWidgetId;
			}
			set { currentWidgetId = value; }
		}

		/// <summary>
		/// The same storage goes to the base class, whose ReadSetting and WriteSetting serve the
		/// "my" dashboard. It is also kept here for team reads and writes and for building
		/// per-widget copies.
		/// </summary>
		public DashboardSettings(ITfsStorage tfsStorage) : base(tfsStorage) {
			this.tfsStorage = tfsStorage;
		}

		/// <summary>
		/// The comparison is exact and case-sensitive, so "My", "MY" or null all write the shared
		/// layout to the team store.
		/// </summary>
		public void SetWidgetPositions(string dashboardName, string value) {
			if (dashboardName == "my")
				WriteSetting(DashboardWidgetPositionsKey, value);
			else
				WriteTeamSetting(DashboardWidgetPositionsKey, value);
		}

		/// <summary>
		/// Returns an empty string when the chosen store has no layout. Personal and team layouts
		/// are independent, so saving one never changes the other.
		/// </summary>
		public string GetWidgetPositions(string dashboardName) {
			return dashboardName == "my" ? ReadSetting<string>(DashboardWidgetPositionsKey, string.Empty) : ReadTeamSetting(DashboardWidgetPositionsKey, string.Empty);
		}

		/// <summary>
		/// Like every widget setter, this needs a widget id and writes under
		/// "{widgetId}/hourBurndownProject" in the store chosen by dashboardName.
		/// </summary>
		public void SetHourBurndownProject(string value, string dashboardName) {
			WriteWidgetSetting(HourBurndownProjectKey, value, dashboardName);
		}

		/// <summary>
		/// projectName is only the fallback returned when this widget has no stored project, and it
		/// is never written back. Example: an unset widget with projectName "Alpha" returns "Alpha"
		/// on every call until a setter stores something else.
		/// </summary>
		public string GetHourBurndownProject(string dashboardName, string projectName)
		{
			return ReadWidgetSetting(HourBurndownProjectKey, projectName, dashboardName);
		}

		public void SetHourBurndownTeam(string value, string dashboardName) {
			WriteWidgetSetting(HourBurndownTeamKey, value, dashboardName);
		}

		public string GetHourBurndownTeam(string dashboardName, string team) {
			return ReadWidgetSetting(HourBurndownTeamKey, team, dashboardName);
		}

		/// <summary>
		/// The flag defaults to false when unset in the chosen store. Writing it under "my" leaves
		/// the team copy untouched, and the reverse holds too.
		/// </summary>
		public void SetHourBurndownIgnoreTeamClassification(bool value, string dashboardName) {
			WriteWidgetSetting(HourBurndownIgnoreTeamClassificationKey, value, dashboardName);
		}

		public bool GetHourBurndownIgnoreTeamClassification(string dashboardName) {
			return ReadWidgetSetting(HourBurndownIgnoreTeamClassificationKey, false, dashboardName);
		}

		public void SetHourBurndownIterationId(int value, string dashboardName) {
			WriteWidgetSetting(HourBurndownIterationIdKey, value, dashboardName);
		}

		/// <summary>
		/// Returns -1 when this widget has no saved iteration id in the chosen store, so callers
		/// can tell unset apart from any non-negative id.
		/// </summary>
		public int GetHourBurndownIterationId(string dashboardName) {
			return ReadWidgetSetting(HourBurndownIterationIdKey, -1, dashboardName);
		}

		public void SetHourBurndownAreaId(int value, string dashboardName) {
			WriteWidgetSetting(HourBurndownAreaIdKey, value, dashboardName);
		}

		public int GetHourBurndownAreaId(string dashboardName) {
			return ReadWidgetSetting(HourBurndownAreaIdKey, -1, dashboardName);
		}

		public void SetHourBurndownPreviousIterationId(int value, string dashboardName) {
			WriteWidgetSetting(HourBurndownPreviousIterationIdKey, value, dashboardName);
		}

		/// <summary>
		/// Nothing in this class copies the current iteration id here. A caller that needs the old
		/// value must store it before calling SetHourBurndownIterationId.
		/// </summary>
		public int GetHourBurndownPreviousIterationId(string dashboardName) {
			return ReadWidgetSetting(HourBurndownPreviousIterationIdKey, -1, dashboardName);
		}

		public void SetHourBurndownPreviousAreaId(int value, string dashboardName) {
			WriteWidgetSetting(HourBurndownPreviousAreaIdKey, value, dashboardName);
		}

		public int GetHourBurndownPreviousAreaId(string dashboardName) {
			return ReadWidgetSetting(HourBurndownPreviousAreaIdKey, -1, dashboardName);
		}

		public void SetStoryPointBurndownProject(string value, string dashboardName) {
			WriteWidgetSetting(StoryPointBurndownProjectKey, value, dashboardName);
		}

		public string GetStoryPointBurndownProject(string dashboardName, string projectName) {
			return ReadWidgetSetting(StoryPointBurndownProjectKey, projectName, dashboardName);
		}

		public void SetStoryPointBurndownTeam(string value, string dashboardName) {
			WriteWidgetSetting(StoryPointBurndownTeamKey, value, dashboardName);
		}

		public string GetStoryPointBurndownTeam(string dashboardName, string team) {
			return ReadWidgetSetting(StoryPointBurndownTeamKey, team, dashboardName);
		}

		public void SetStoryPointBurndownIgnoreTeamClassification(bool value, string dashboardName) {
			WriteWidgetSetting(StoryPointBurndownIgnoreTeamClassificationKey, value, dashboardName);
		}

		public bool GetStoryPointBurndownIgnoreTeamClassification(string dashboardName) {
			return ReadWidgetSetting(StoryPointBurndownIgnoreTeamClassificationKey, false, dashboardName);
		}

		public void SetStoryPointBurndownIterationId(int value, string dashboardName) {
			WriteWidgetSetting(StoryPointBurndownIterationIdKey, value, dashboardName);
		}

		public int GetStoryPointBurndownIterationId(string dashboardName) {
			return ReadWidgetSetting(StoryPointBurndownIterationIdKey, -1, dashboardName);
		}

		public void SetStoryPointBurndownAreaId(int value, string dashboardName) {
			WriteWidgetSetting(StoryPointBurndownAreaIdKey, value, dashboardName);
		}

		public int GetStoryPointBurndownAreaId(string dashboardName) {
			return ReadWidgetSetting(StoryPointBurndownAreaIdKey, -1, dashboardName);
		}

		public void SetStoryPointBurndownPreviousIterationId(int value, string dashboardName) {
			WriteWidgetSetting(StoryPointBurndownPreviousIterationIdKey, value, dashboardName);
		}

		public int GetStoryPointBurndownPreviousIterationId(string dashboardName) {
			return ReadWidgetSetting(StoryPointBurndownPreviousIterationIdKey, -1, dashboardName);
		}

		public void SetStoryPointBurndownPreviousAreaId(int value, string dashboardName) {
			WriteWidgetSetting(StoryPointBurndownPreviousAreaIdKey, value, dashboardName);
		}

		public int GetStoryPointBurndownPreviousAreaId(string dashboardName) {
			return ReadWidgetSetting(StoryPointBurndownPreviousAreaIdKey, -1, dashboardName);
		}

		/// <summary>
		/// Unlike most setters here, the velocity chart setters take dashboardName first and the
		/// value second. With two string parameters, swapping them still compiles and would store
		/// the dashboard name as the project under a key taken from the project name.
		/// </summary>
		public void SetVelocityChartProject(string dashboardName, string value) {
			WriteWidgetSetting(VelocityChartProjectKey, value, dashboardName);
		}

		public string GetVelocityChartProject(string dashboardName, string projectName) {
			return ReadWidgetSetting(VelocityChartProjectKey, projectName, dashboardName);
		}

		public void SetVelocityChartTeam(string dashboardName, string value) {
			WriteWidgetSetting(VelocityChartTeamKey, value, dashboardName);
		}

		public string GetVelocityChartTeam(string dashboardName, string team) {
			return ReadWidgetSetting(VelocityChartTeamKey, team, dashboardName);
		}

		public void SetVelocityChartIgnoreTeamClassification(string dashboardName, bool value) {
			WriteWidgetSetting(VelocityChartIgnoreTeamClassificationKey, value, dashboardName);
		}

		public bool GetVelocityChartIgnoreTeamClassification(string dashboardName) {
			return ReadWidgetSetting(VelocityChartIgnoreTeamClassificationKey, false, dashboardName);
		}

		public void SetVelocityChartSelectedArea(string dashboardName, int value) {
			WriteWidgetSetting(VelocityChartSelectedAreaKey, value, dashboardName);
		}

		/// <summary>
		/// The selected area defaults to 0, not -1 as the other area getters do, so an unset
		/// velocity area reads as 0.
		/// </summary>
		public int GetVelocityChartSelectedArea(string dashboardName) {
			return ReadWidgetSetting(VelocityChartSelectedAreaKey, 0, dashboardName);
		}

		public void SetSunsetGraphProject(string value, string dashboardName) {
			WriteWidgetSetting(SunsetGraphProjectKey, value, dashboardName);
		}

		public string GetSunsetGraphProject(string dashboardName, string projectName) {
			return ReadWidgetSetting(SunsetGraphProjectKey, projectName, dashboardName);
		}

		public void SetSunsetGraphTeam(string value, string dashboardName) {
			WriteWidgetSetting(SunsetGraphTeamKey, value, dashboardName);
		}

		/// <summary>
		/// This team getter takes no fallback and returns an empty string when unset. The CCF, EVM,
		/// budget and burndown team getters instead return the team passed by the caller.
		/// </summary>
		public string GetSunsetGraphTeam(string dashboardName) {
			return ReadWidgetSetting(SunsetGraphTeamKey, string.Empty, dashboardName);
		}

		public void SetSunsetGraphIgnoreTeamClassification(bool value, string dashboardName) {
			WriteWidgetSetting(SunsetGraphIgnoreTeamClassificationKey, value, dashboardName);
		}

		public bool GetSunsetGraphIgnoreTeamClassification(string dashboardName) {
			return ReadWidgetSetting(SunsetGraphIgnoreTeamClassificationKey, false, dashboardName);
		}

		public void SetSunsetGraphRootIterationId(int value, string dashboardName) {
			WriteWidgetSetting(SunsetGraphRootIterationIdKey, value, dashboardName);
		}

		public int GetSunsetGraphRootIterationId(string dashboardName) {
			return ReadWidgetSetting(SunsetGraphRootIterationIdKey, -1, dashboardName);
		}

		public void SetSunsetGraphAreaId(int value, string dashboardName) {
			WriteWidgetSetting(SunsetGraphAreaIdKey, value, dashboardName);
		}

		public int GetSunsetGraphAreaId(string dashboardName) {
			return ReadWidgetSetting(SunsetGraphAreaIdKey, -1, dashboardName);
		}

		public void SetSunsetCCFProject(string value, string dashboardName) {
			WriteWidgetSetting(SunsetCCFProjectKey, value, dashboardName);
		}

		public string GetSunsetCCFProject(string dashboardName, string projectName) {
			return ReadWidgetSetting(SunsetCCFProjectKey, projectName, dashboardName);
		}

		public void SetSunsetCCFTeam(string value, string dashboardName) {
			WriteWidgetSetting(SunsetCCFTeamKey, value, dashboardName);
		}

		public string GetSunsetCCFTeam(string dashboardName, string team) {
			return ReadWidgetSetting(SunsetCCFTeamKey, team, dashboardName);
		}

		public void SetSunsetCCFIgnoreTeamClassification(bool value, string dashboardName) {
			WriteWidgetSetting(SunsetCCFIgnoreTeamClassificationKey, value, dashboardName);
		}

		public bool GetSunsetCCFIgnoreTeamClassification(string dashboardName) {
			return ReadWidgetSetting(SunsetCCFIgnoreTeamClassificationKey, false, dashboardName);
		}

		/// <summary>
		/// The CCF and EVM root iteration ids are separate names from the sunset graph's, so each
		/// widget kind keeps its own root even on a shared store.
		/// </summary>
		public void SetSunsetCCFRootIterationId(int value, string dashboardName) {
			WriteWidgetSetting(SunsetCCFRootIterationIdKey, value, dashboardName);
		}

		public int GetSunsetCCFRootIterationId(string dashboardName) {
			return ReadWidgetSetting(SunsetCCFRootIterationIdKey, -1, dashboardName);
		}

        public void SetSunsetEVMProject(string value, string dashboardName) {
            WriteWidgetSetting(SunsetEVMProjectKey, value, dashboardName);
        }

        public string GetSunsetEVMProject(string dashboardName, string projectName) {
            return ReadWidgetSetting(SunsetEVMProjectKey, projectName, dashboardName);
        }

        public void SetSunsetEVMTeam(string value, string dashboardName) {
			WriteWidgetSetting(SunsetEVMTeamKey, value, dashboardName);
		}

		public string GetSunsetEVMTeam(string dashboardName, string team) {
			return ReadWidgetSetting(SunsetEVMTeamKey, team, dashboardName);
		}

		public void SetSunsetEVMIgnoreTeamClassification(bool value, string dashboardName) {
			WriteWidgetSetting(SunsetEVMIgnoreTeamClassificationKey, value, dashboardName);
		}

		public bool GetSunsetEVMIgnoreTeamClassification(string dashboardName) {
			return ReadWidgetSetting(SunsetEVMIgnoreTeamClassificationKey, false, dashboardName);
		}

		public void SetSunsetEVMRootIterationId(int value, string dashboardName) {
			WriteWidgetSetting(SunsetEVMRootIterationIdKey, value, dashboardName);
		}

		public int GetSunsetEVMRootIterationId(string dashboardName) {
			return ReadWidgetSetting(SunsetEVMRootIterationIdKey, -1, dashboardName);
		}

		public void SetBudgetGraphProject(string value, string dashboardName) {
			WriteWidgetSetting(BudgetGraphProjectKey, value, dashboardName);
		}

		public string GetBudgetGraphProject(string dashboardName, string projectName) {
			return ReadWidgetSetting(BudgetGraphProjectKey, projectName, dashboardName);
		}

		public void SetBudgetGraphTeam(string value, string dashboardName) {
			WriteWidgetSetting(BudgetGraphTeamKey, value, dashboardName);
		}

		public string GetBudgetGraphTeam(string dashboardName, string team) {
			return ReadWidgetSetting(BudgetGraphTeamKey, team, dashboardName);
		}

		public void SetBudgetGraphIgnoreTeamClassification(bool value, string dashboardName) {
			WriteWidgetSetting(BudgetGraphIgnoreTeamClassificationKey, value, dashboardName);
		}

		public bool GetBudgetGraphIgnoreTeamClassification(string dashboardName) {
			return ReadWidgetSetting(BudgetGraphIgnoreTeamClassificationKey, false, dashboardName);
		}

		public void SetBudgetGraphIterationId(int value, string dashboardName) {
			WriteWidgetSetting(BudgetGraphIterationIdKey, value, dashboardName);
		}

		public int GetBudgetGraphIterationId(string dashboardName) {
			return ReadWidgetSetting(BudgetGraphIterationIdKey, -1, dashboardName);
		}

		public void SetWorkItemListProject(string value, string dashboardName) {
			WriteWidgetSetting(WorkItemListProjectKey, value, dashboardName);
		}

		public string GetWorkItemListProject(string dashboardName, string projectName) {
			return ReadWidgetSetting(WorkItemListProjectKey, projectName, dashboardName);
		}

		public void SetWorkItemListTeam(string value, string dashboardName) {
			WriteWidgetSetting(WorkItemListTeamKey, value, dashboardName);
		}

		/// <summary>
		/// Like the sunset graph and sprint goal team getters, this one returns an empty string
		/// rather than a caller fallback when nothing is stored.
		/// </summary>
		public string GetWorkItemListTeam(string dashboardName) {
			return ReadWidgetSetting(WorkItemListTeamKey, string.Empty, dashboardName);
		}

		public void SetWorkItemListIgnoreTeamClassification(bool value, string dashboardName) {
			WriteWidgetSetting(WorkItemListIgnoreTeamClassificationKey, value, dashboardName);
		}

		public bool GetWorkItemListIgnoreTeamClassification(string dashboardName) {
			return ReadWidgetSetting(WorkItemListIgnoreTeamClassificationKey, false, dashboardName);
		}

		public void SetWorkItemListIterationId(int value, string dashboardName) {
			WriteWidgetSetting(WorkItemListIterationIdKey, value, dashboardName);
		}

		public int GetWorkItemListIterationId(string dashboardName) {
			return ReadWidgetSetting(WorkItemListIterationIdKey, -1, dashboardName);
		}

		public void SetWorkItemListAreaId(int value, string dashboardName) {
			WriteWidgetSetting(WorkItemListAreaIdKey, value, dashboardName);
		}

		public int GetWorkItemListAreaId(string dashboardName) {
			return ReadWidgetSetting(WorkItemListAreaIdKey, -1, dashboardName);
		}

		public void SetSprintGoalProject(string value, string dashboardName) {
			WriteWidgetSetting(SprintGoalProjectKey, value, dashboardName);
		}

		public string GetSprintGoalProject(string dashboardName, string projectName) {
			return ReadWidgetSetting(SprintGoalProjectKey, projectName, dashboardName);
		}

		public void SetSprintGoalTeam(string value, string dashboardName) {
			WriteWidgetSetting(SprintGoalTeamKey, value, dashboardName);
		}

		public string GetSprintGoalTeam(string dashboardName) {
			return ReadWidgetSetting(SprintGoalTeamKey, string.Empty, dashboardName);
		}

		public void SetSprintGoalIgnoreTeamClassification(bool value, string dashboardName) {
			WriteWidgetSetting(SprintGoalIgnoreTeamClassificationKey, value, dashboardName);
		}

		public bool GetSprintGoalIgnoreTeamClassification(string dashboardName) {
			return ReadWidgetSetting(SprintGoalIgnoreTeamClassificationKey, false, dashboardName);
		}

		public void SetSprintGoalIterationId(int value, string dashboardName) {
			WriteWidgetSetting(SprintGoalIterationIdKey, value, dashboardName);
		}

		public int GetSprintGoalIterationId(string dashboardName) {
			return ReadWidgetSetting(SprintGoalIterationIdKey, -1, dashboardName);
		}

		/// <summary>
		/// Parses the string written by SetVelocityChartSelectedIterations. For example, "12,15,20"
		/// gives [12, 15, 20], and an unset or empty value gives an empty list.
		/// </summary>
		public List<int> GetVelocityChartSelectedIterations(string dashboardName) {

			var selectedIterations = ReadWidgetSetting(VelocityChartSelectedIterationsKey, string.Empty, dashboardName);
			if (string.IsNullOrEmpty(selectedIterations)) {
				return new List<int>();
			}

			// Each piece must parse as an integer. Surrounding spaces are accepted, but an empty
			// piece, as in "12,,15" or "12,", makes int.Parse throw FormatException. Duplicates
			// and order are kept as stored.
			return selectedIterations.Split(',').Select(int.Parse).ToList();
		}

		/// <summary>
		/// The value is stored as given without any check. It must be a comma-separated list of
		/// integers for the getter to read it back.
		/// </summary>
		public void SetVelocityChartSelectedIterations(string dashboardName, string value) {
			WriteWidgetSetting(VelocityChartSelectedIterationsKey, value, dashboardName);
		}
		/// <summary>
		/// Passes the widget id to the base ClearSettings, so it throws AldaVioException on an
		/// instance that has no widget id.
		/// </summary>
		public void Clear(string dashboardName) {
			ClearSettings(CurrentWidgetId);
		}

		/// <summary>
		/// Returns a new instance over the same storage, bound to widgetId, and leaves this
		/// instance's own widget id as it was. For example,
		/// GetWidgetSettings("42").GetSprintGoalIterationId("my") reads the personal key
		/// "42/sprintGoalIterationId".
		/// </summary>
		public IDashboardWidgetSettings GetWidgetSettings(string widgetId) {
			return new DashboardSettings(tfsStorage) { CurrentWidgetId = widgetId };
		}

		/// <summary>
		/// The key is built before the store is chosen, so the missing-widget-id check throws for
		/// team writes as well as personal ones.
		/// </summary>
		protected void WriteWidgetSetting<T>(string settingName, T value, string dashboardName) {
			var widgetSettingName = BuildWidgetKey(settingName);
			if (dashboardName == "my")
				WriteSetting(widgetSettingName, value);
			else
				WriteTeamSetting(widgetSettingName, value);
		}

		/// <summary>
		/// Team values go straight to ITfsStorage, while personal values go through the inherited
		/// WriteSetting.
		/// </summary>
		private void WriteTeamSetting<T>(string settingName, T value) {
			tfsStorage.WriteTeamSetting(settingName, value);
		}

		/// <summary>
		/// The same routing as WriteWidgetSetting. When the chosen store holds nothing for the key,
		/// the caller's defaultValue is returned.
		/// </summary>
		protected T ReadWidgetSetting<T>(string settingName, T defaultValue, string dashboardName) {
			var widgetSettingName = BuildWidgetKey(settingName);
			return dashboardName == "my" ? ReadSetting(widgetSettingName, defaultValue) : ReadTeamSetting(widgetSettingName, defaultValue);
		}

		private T ReadTeamSetting<T>(string settingName, T defaultValue) {
			return tfsStorage.ReadTeamSetting(settingName, defaultValue);
		}

		/// <summary>
		/// Joins the widget id and setting name with a slash. For example, widget "a1" and
		/// "hourBurndownAreaId" give "a1/hourBurndownAreaId".
		/// </summary>
		private string BuildWidgetKey(string key) {
			return $"{CurrentWidgetId}/{key}";
		}
	}
}
