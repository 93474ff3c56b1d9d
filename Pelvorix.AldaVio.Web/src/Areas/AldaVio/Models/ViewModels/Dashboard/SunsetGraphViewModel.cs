using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// Data for one sunset graph, one point per iteration.
	/// </summary>
	public class SunsetGraphViewModel
	{
		public string Subtitle { get; set; }

		public List<SunsetGraphPointViewModel> Points { get; set; }
	}
}
