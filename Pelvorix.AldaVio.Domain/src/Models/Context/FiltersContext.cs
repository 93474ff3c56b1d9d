/*
 * Keeps the active filter names and the excluded work item types and states for whichever board
 * the current view shows, reading and writing them through the application's user settings. Each
 * board type has its own stored list. The toggle, activate and deactivate methods read the current
 * board's list, change it in memory and write it back, so the view's board type must stay the same
 * between those two steps. Board types without a case get an empty list and have their writes
 * dropped, so toggling there has no lasting effect. The selected iterations and areas filter is
 * stored per current iteration id.
 */
using System.Collections.Generic;
using System.Linq;

namespace Pelvorix.AldaVio.Domain.Models.Context {
	public class FiltersContext : IFiltersContext {
		public const string NotDoneBacklogItemsFilter = "NotDoneBacklogItemsFilter";
		public const string HideBacklogItemsFromOtherIterationsFilter = "HideBacklogItemsFromOtherIterationsFilter";
		public const string UnmappedWorkItemsFilter = "UnmappedWorkItemsFilter";
		public const string UnchangedSinceYesterdayFilter = "UnchangedSinceYesterdayFilter";
		public const string SelectedIterationsAndAreasFilter = "SelectedIterationsAndAreasFilter";

		private readonly IApplicationContext applicationContext;

		public FiltersContext(IApplicationContext applicationContext) {
			this.applicationContext = applicationContext;
		}

		/// <summary>
		/// The custom and task board reads turn a null stored list into an empty one, so callers
		/// can use Contains, Add and Remove on the result. The planning board read is instead
		/// handed NotDoneBacklogItemsFilter.
		/// </summary>
		public List<string> GetCurrentFilters() {
			switch (applicationContext.View.BoardType) {
				case BoardType.PlanningBoard:
					return applicationContext.UserSettings.ReadPlanningBoardFilters(NotDoneBacklogItemsFilter);
				case BoardType.CustomBoards:
					return applicationContext.UserSettings.ReadFastTrackBoardFilters() ?? new List<string>();
				case BoardType.TaskBoard:
					return applicationContext.UserSettings.ReadTaskBoardFilters() ?? new List<string>();
				default:
					return new List<string>();
			}
		}

		/// <summary>
		/// Only the three board types that GetCurrentFilters reads are written; for any other type
		/// the list is discarded.
		/// </summary>
		public void SetCurrentFilters(List<string> filters) {
			switch (applicationContext.View.BoardType) {
				case BoardType.PlanningBoard:
					applicationContext.UserSettings.WritePlanningBoardFilters(filters);
					break;
				case BoardType.CustomBoards:
					applicationContext.UserSettings.WriteFastTrackBoardFilters(filters);
					break;
				case BoardType.TaskBoard:
					applicationContext.UserSettings.WriteTaskBoardFilters(filters);
					break;
			}
		}

		public bool HideBacklogItemsFromOtherIterationsFilterActivated() {
			return GetCurrentFilters().Contains(HideBacklogItemsFromOtherIterationsFilter);
		}

		public bool UnchangedSinceYesterdayFilterActitaved() {
			return GetCurrentFilters().Contains(UnchangedSinceYesterdayFilter);
		}

		public bool NotDoneBacklogItemsFilterActivated() {
			return GetCurrentFilters().Contains(NotDoneBacklogItemsFilter);
		}

		public bool UnmappedWorkItemsFilterActivated() {
			return GetCurrentFilters().Contains(UnmappedWorkItemsFilter);
		}

		/// <summary>
		/// The stored name carries the current iteration id: iteration 42 gives
		/// "SelectedIterationsAndAreasFilter42". Turning the filter on for one iteration therefore
		/// leaves it off for the others.
		/// </summary>
		public bool SelectedIterationsAndAreasFilterActivated()
		{
			var iterationId = applicationContext.Project.IterationId.ToString();
			return GetCurrentFilters().Contains(SelectedIterationsAndAreasFilter + iterationId);
		}

		/// <summary>
		/// The name is added only when absent, so repeated activation stores a single entry.
		/// </summary>
		private void ActivateFilter(string filter) {
			List<string> filters = GetCurrentFilters();
			if (!filters.Contains(filter)) filters.Add(filter);
			SetCurrentFilters(filters);
		}

		public void DeactivateSelectedIterationsAndAreasFilter()
		{
			var iterationId = applicationContext.Project.IterationId.ToString();
			DeactivateFilter(SelectedIterationsAndAreasFilter + iterationId);
		}

		private void DeactivateFilter(string filter) {
			List<string> filters = GetCurrentFilters();
			if (filters.Contains(filter)) filters.Remove(filter);
			SetCurrentFilters(filters);
		}

		/// <summary>
		/// A present name is removed and an absent one added, so two calls restore the original
		/// list.
		/// </summary>
		public void Toggle(string filter) {
			List<string> filters = GetCurrentFilters();
			if (filters.Contains(filter))
				filters.Remove(filter);
			else
				filters.Add(filter);
			SetCurrentFilters(filters);
		}

		public List<string> GetExcludedWorkItemTypes() {
			switch (applicationContext.View.BoardType) {
				case BoardType.PlanningBoard:
					return applicationContext.UserSettings.PlanningBoardExcludedWorkItemTypes;
				case BoardType.CustomBoards:
					return applicationContext.UserSettings.CustomBoardsExcludedWorkItemTypes;
				case BoardType.TaskBoard:
					return applicationContext.UserSettings.TaskBoardExcludedWorkItemTypes;
				default:
					return new List<string>();
			}
		}

		public void SetExcludedWorkItemTypes(List<string> excludedWorkItemTypes) {
			switch (applicationContext.View.BoardType) {
				case BoardType.PlanningBoard:
					applicationContext.UserSettings.PlanningBoardExcludedWorkItemTypes = excludedWorkItemTypes;
					break;
				case BoardType.CustomBoards:
					applicationContext.UserSettings.CustomBoardsExcludedWorkItemTypes = excludedWorkItemTypes;
					break;
				case BoardType.TaskBoard:
					applicationContext.UserSettings.TaskBoardExcludedWorkItemTypes = excludedWorkItemTypes;
					break;
			}
		}

		/// <summary>
		/// The selections are stored under the current iteration id before the filter is turned on.
		/// Once the filter name is active, its iterations and areas are already saved.
		/// </summary>
		public void ActivateSelectedIterationsAndAreasFilter(List<string> iterationIds, List<string> areaIds)
		{
			var iterationId = applicationContext.Project.IterationId.ToString();
			
			applicationContext.UserSettings.SetCustomBoardsSelectedIterations(iterationId, iterationIds);
			applicationContext.UserSettings.SetCustomBoardsSelectedAreas(iterationId, areaIds);
			ActivateFilter(SelectedIterationsAndAreasFilter + iterationId);
		}

		/// <summary>
		/// Blank entries and duplicates are dropped before parsing: ["3", "", "3", "7"] gives [3,
		/// 7]. Any other non-integer entry makes int.Parse throw.
		/// </summary>
		public List<int> GetSelectedIterationsFilter() {
			var allIterations = applicationContext.UserSettings.GetCustomBoardsSelectedIterations(applicationContext.Project.IterationId.ToString());
			return allIterations.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList().ConvertAll(int.Parse);
		}

		public List<int> GetSelectedAreasFilter() {
			var allAreas = applicationContext.UserSettings.GetCustomBoardsSelectedAreas(applicationContext.Project.IterationId.ToString());
			return allAreas.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList().ConvertAll(int.Parse);
		}

		/// <summary>
		/// This reuses the per-board routing of the excluded types, so on a board type without a
		/// case the change is not kept.
		/// </summary>
		public void ToggleWorkItemTypeFilter(string workItemType) {
			List<string> excludedWorkItemTypes = GetExcludedWorkItemTypes();
			if (excludedWorkItemTypes.Contains(workItemType))
				excludedWorkItemTypes.Remove(workItemType);
			else
				excludedWorkItemTypes.Add(workItemType);
			SetExcludedWorkItemTypes(excludedWorkItemTypes);
		}

		/// <summary>
		/// Only the product management board stores excluded states. Every other board gets a fresh
		/// empty list, and SetExcludedWorkItemStates ignores writes for them.
		/// </summary>
		public List<string> GetExcludedWorkItemStates() {
			switch (applicationContext.View.BoardType) {
				case BoardType.ProductManagement:
					return applicationContext.UserSettings.ProductManagementExcludedWorkItemStates;
                default:
					return new List<string>();
			}
		}

		public void SetExcludedWorkItemStates(List<string> excludedWorkItemStates) {
			switch (applicationContext.View.BoardType) {
				case BoardType.ProductManagement:
					applicationContext.UserSettings.ProductManagementExcludedWorkItemStates = excludedWorkItemStates;
					break;
			}
		}

		public void ToggleWorkItemStateFilter(string workItemState) {
			List<string> excludedWorkItemStates = GetExcludedWorkItemStates();
			if (excludedWorkItemStates.Contains(workItemState))
				excludedWorkItemStates.Remove(workItemState);
			else
				excludedWorkItemStates.Add(workItemState);
			SetExcludedWorkItemStates(excludedWorkItemStates);
		}
	}
}
