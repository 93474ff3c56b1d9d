/*
 * Form model for fast track configuration: the selected iteration id, the iteration choices for a
 * drop-down, and the column settings.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration
{
	public class FastTrackConfigurationViewModel
	{
		public int IterationId { get; set; }
		public List<SelectListItem> Iterations { get; set; }
		public IEnumerable<FastTrackColumnConfigurationViewModel> FastTrackColumns { get; set; }

		/// <summary>
		/// Iterations starts empty so a view can enumerate it, while FastTrackColumns stays null
		/// until it is set.
		/// </summary>
		public FastTrackConfigurationViewModel()
		{
			Iterations = new List<SelectListItem>();
		}
	}
}
