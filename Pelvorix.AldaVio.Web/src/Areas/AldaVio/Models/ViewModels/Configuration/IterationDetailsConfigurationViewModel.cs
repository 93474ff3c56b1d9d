/*
 * Wraps a list of iteration detail view models; the constructor creates it empty, so callers can
 * add to it before assigning anything else.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration
{
	public class IterationDetailsConfigurationViewModel
	{
		public IterationDetailsConfigurationViewModel()
		{
			IterationDetailsViewModels = new List<IterationDetailsViewModel>();
		}

		public List<IterationDetailsViewModel> IterationDetailsViewModels
		{
			get;
			set;
		}
	}
}
