namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// Planned against total actual budget, under the iteration's name.
	/// </summary>
	public class BudgetGraphViewModel
	{
		public string Subtitle { get; set; }

		public int Planned { get; set; }

		public int Total { get; set; }
	}
}
