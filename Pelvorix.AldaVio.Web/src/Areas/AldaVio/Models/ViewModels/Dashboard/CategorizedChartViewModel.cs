using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// Chart by category as the page scripts draw it; Series starts empty so presenters can add to it.
	/// </summary>
	public class CategorizedChartViewModel
	{
		public CategorizedChartViewModel()
		{
			Series = new List<SerieViewModel>();
		}

		public string Title { get; set; }

		public string Subtitle { get; set; }

		public List<object> Categories { get; set; }

		public List<SerieViewModel> Series { get; set; }
	}
}
