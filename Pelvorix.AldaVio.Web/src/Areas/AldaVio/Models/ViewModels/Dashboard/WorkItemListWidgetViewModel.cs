/*
 * Holds a work item list widget's subtitle and its items, split into completed and uncompleted
 * lists.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	public class WorkItemListWidgetViewModel
	{
		public string Subtitle { get; set; }

        public List<WorkItemViewModel> CompletedItems { get; set; }

        public List<WorkItemViewModel> UncompletedItems { get; set; }
	}
}
