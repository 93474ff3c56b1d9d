using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// The widget catalogue of the add-widget dialog, in three groups.
	/// </summary>
	public class AddWidgetDialogViewModel
	{
		public List<AddWidgetDialogItemViewModel> ProgressMonitoringWidgets { get; set; }

		public List<AddWidgetDialogItemViewModel> ProjectStatsuWidgets { get; set; }

		public List<AddWidgetDialogItemViewModel> BudgetMonitoringWidgets { get; set; }
	}
}
