using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.EstimationBoard
{
	/// <summary>
	/// The iteration and area the estimation board shows, and the choices for each.
	/// </summary>
	public class SettingsEditorViewModel
	{
		public List<SelectListItem> Iterations { get; set; }
		public List<SelectListItem> Areas { get; set; }
		public int SelectedIteration { get; set; }
		public int SelectedArea { get; set; }
	}
}
