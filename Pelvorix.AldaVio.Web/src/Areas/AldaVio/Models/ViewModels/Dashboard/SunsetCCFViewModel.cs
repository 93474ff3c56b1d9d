using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// Data for one sunset CCF chart, one point per iteration.
	/// </summary>
	public class SunsetCCFViewModel
	{
		public string Subtitle { get; set; }

		public List<SunsetCCFPointViewModel> Points { get; set; }
	}
}
