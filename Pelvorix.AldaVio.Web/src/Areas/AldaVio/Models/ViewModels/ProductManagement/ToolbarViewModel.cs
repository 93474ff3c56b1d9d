/*
 * Holds the product management toolbar's filters and the option lists for its iteration, area and
 * scale dropdowns.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductManagement
{
	public class ToolbarViewModel
	{
		public FiltersViewModel FiltersViewModel { get; set; }
		public List<SelectListItem> Iterations { get; set; }
		public List<SelectListItem> Areas { get; set; }
		public List<SelectListItem> Scales { get; set; }

		/// <summary>
		/// All three lists start empty so callers can add options directly; FiltersViewModel is
		/// left unset.
		/// </summary>
		public ToolbarViewModel()
		{
			Iterations = new List<SelectListItem>();
			Areas = new List<SelectListItem>();
			Scales = new List<SelectListItem>();
		}
	}
}
