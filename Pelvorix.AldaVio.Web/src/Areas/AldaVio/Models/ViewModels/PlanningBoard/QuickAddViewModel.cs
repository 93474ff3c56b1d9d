using System.Collections.Generic;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard
{
	/// <summary>
	/// The quick add bar: the work item types it can add and the child type chosen last.
	/// </summary>
	public class QuickAddViewModel
	{
		public IEnumerable<VisibleWorkItemTypeViewModel> VisibleWorkItemTypes { get; set; }
		public string SelectedChildWorkItemType { get; set; }
	}
}
