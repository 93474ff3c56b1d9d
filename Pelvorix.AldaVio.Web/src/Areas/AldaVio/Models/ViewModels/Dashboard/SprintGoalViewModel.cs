namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// The goal of one sprint. Goal holds the stored goal text; RawGoal holds a message (with
	/// markup) shown when no goal can be or has been set.
	/// </summary>
	public class SprintGoalViewModel
	{
		public int IterationId { get; set; }

		public string Subtitle { get; set; }

		public string Goal { get; set; }

		public string RawGoal { get; set; }
	}
}
