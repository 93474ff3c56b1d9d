using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// Editor of the project status widget, with the texts of its configuration.
	/// </summary>
	public class ProjectStatusEditorViewModel
	{
		public string Name { get; set; }

		public string Stakeholders { get; set; }

		public string Notes { get; set; }

		public string Status { get; set; }

		public WidgetSizeEditorViewModel WidgetSizeEditorViewModel { get; set; }
	}
}
