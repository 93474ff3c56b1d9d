namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// One chart point; a null value leaves a gap in the serie.
	/// </summary>
	public class CategorizedChartPointViewModel
	{
		public string Detail { get; set; }

		public double? Value { get; set; }
	}
}
