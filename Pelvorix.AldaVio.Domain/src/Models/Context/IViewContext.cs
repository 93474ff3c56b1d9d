/*
 * Holds per-user view state across boards: board type, parent, iteration and area views, side
 * panel, quick-add, paging, dashboard and splitter settings.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	using Microsoft.TeamFoundation.WorkItemTracking.Client;

	public interface IViewContext
	{
		BoardType BoardType { get; set; }

		ParentsView TaskBoardParentsView { get; set; }

		ParentsView FastTrackParentsView { get; set; }

		ParentsView PlanningBoardParentsView { get; set; }

		IterationsView PlanningBoardIterationView { get; set; }

		AreasView PlanningBoardAreaView { get; set; }

		int CurrentStack { get; set; }

		SidePanelTab SelectedTab { get; set; }

		/// <summary>
		/// Node here resolves through the work item tracking client namespace, not the nested
		/// NodeTree Node&lt;T&gt;.
		/// </summary>
		Node.TreeType SelectedNodeType { get; set; }

		bool QuickAddVisibleState { get; set; }

		int TaskBoardCurrentPage { get; set; }

		string QuickAddParentWorkItemType { get; set; }

		string QuickAddChildWorkItemType { get; set; }

		DashboardContext DashboardContext { get; set; }

		bool DashboardTvMode { get; set; }

		int ProductBacklogSplitterSize { get; set; }

		bool DisplayFeatureLinks { get; set; }
	}
}
