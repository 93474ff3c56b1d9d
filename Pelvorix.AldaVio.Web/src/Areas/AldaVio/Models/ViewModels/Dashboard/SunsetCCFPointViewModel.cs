namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// One labelled point. The three percentages for that label are set independently.
	/// </summary>
	public class SunsetCCFPointViewModel
	{
		public string Label { get; set; }

		public double BacklogCompletedPercentage { get; set; }

		public double CompletedSprintsPercentage { get; set; }

		public double ConsumedBudgetPercentage { get; set; }
	}
}
