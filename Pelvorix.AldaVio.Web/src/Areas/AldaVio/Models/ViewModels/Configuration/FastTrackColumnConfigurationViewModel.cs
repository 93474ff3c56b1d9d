/*
 * Carries one board column's settings for a view: its position, name, item count limits, the
 * selected assignment option with its choices, and workflow state select lists keyed by string.
 */
using System.Collections.Generic;
using System.Web.Mvc;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Configuration
{
	public class FastTrackColumnConfigurationViewModel
	{
		public int ColumnNumber { get; set; }
		public string Name { get; set; }
		public int MinimumItems { get; set; }
		public int MaximumItems { get; set; }

		public string SelectedAssignmentOption { get; set; }
		public IList<SelectListItem> AssignmentOptions { get; set; }

		public Dictionary<string, SelectList> WorkflowStates { get; set; }
	}
}
