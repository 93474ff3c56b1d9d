namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// Done and planned effort of one iteration by importance, with both trend lines.
	/// </summary>
	public class SunsetGraphPointViewModel
	{
		public string Label { get; set; }

		public double DoneImportant { get; set; }

		public double DoneMandatory { get; set; }

		public double DoneOptional { get; set; }

		public double PlannedImportant { get; set; }

		public double PlannedMandatory { get; set; }

		public double PlannedOptional { get; set; }

		public double OptimisticTrend { get; set; }

		public double PessimisticTrend { get; set; }
	}
}
