namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// The earned value matrix, every value already formatted for display.
	/// </summary>
	public class SunsetEVMViewModel
	{
		public string Subtitle { get; set; }

		public string TotalBudget { get; set; }

		public string BudgetUsed { get; set; }

		public string PlannedValue { get; set; }

		public string EarnedValue { get; set; }

		public string CostPerformanceIndex { get; set; }

		public string SchedulePerformanceIndex { get; set; }
	}
}
