/*
 * Holds the board filter state: free-form filters, excluded work item types and states, selected
 * iterations and areas, and flags for named filters. Most lists have a get and set pair, and
 * Toggle methods flip single entries.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	using System.Collections.Generic;

	public interface IFiltersContext
	{
		List<string> GetCurrentFilters();

		void SetCurrentFilters(List<string> filters);

		List<string> GetExcludedWorkItemTypes();

		void Toggle(string filter);

		void ToggleWorkItemTypeFilter(string workItemType);

		void SetExcludedWorkItemTypes(List<string> excludedWorkItemTypes);

		List<string> GetExcludedWorkItemStates();

		void SetExcludedWorkItemStates(List<string> excludedWorkItemStates);

		void ToggleWorkItemStateFilter(string workItemState);

		/// <summary>
		/// Takes iteration and area ids as strings, while the matching getters return lists of
		/// ints.
		/// </summary>
		void ActivateSelectedIterationsAndAreasFilter(List<string> iterationIds, List<string> areaIds);

		void DeactivateSelectedIterationsAndAreasFilter();

		bool SelectedIterationsAndAreasFilterActivated();

		List<int> GetSelectedIterationsFilter();

		List<int> GetSelectedAreasFilter();

		bool HideBacklogItemsFromOtherIterationsFilterActivated();

		bool UnchangedSinceYesterdayFilterActitaved();

		bool NotDoneBacklogItemsFilterActivated();

		bool UnmappedWorkItemsFilterActivated();
	}
}
