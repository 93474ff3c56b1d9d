/*
 * Carries iteration and area id filters as integer lists, with flags that switch on
 * selected-filter and child-iteration filtering.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.FastTrack
{
	public class FilterIterationsAndAreasViewModel
	{
		public List<int> IterationsFilter { get; set; }

		public List<int> AreasFilter { get; set; }

		public bool SelectedIterationsAndAreasFilterActivated { get; set; }

		public bool ChildIterationsFilterActived { get; set; }
	}
}
