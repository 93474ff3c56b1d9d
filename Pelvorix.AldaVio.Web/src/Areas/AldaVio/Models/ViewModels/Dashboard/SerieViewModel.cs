using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// One chart serie, one point per category; a higher layer number is drawn above a lower one.
	/// </summary>
	public class SerieViewModel
	{
		public string Id { get; set; }

		public List<CategorizedChartPointViewModel> Points { get; set; }

		public int LayerNumber { get; set; }
	}
}
