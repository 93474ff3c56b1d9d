namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard
{
	/// <summary>
	/// The planning board toolbar: CSS classes of the tree choice and filter buttons, and the quick
	/// add bar.
	/// </summary>
	public class ToolbarViewModel
	{
		public string IterationNodeSelectedCssClass { get; set; }
		public string AreaNodeSelectedCssClass { get; set; }
		public string CompletedWorkItemsCssClass { get; set; }
		public string ChildIterationCssClass { get; set; }
		public QuickAddViewModel QuickAddViewModel { get; set; }
	}
}
