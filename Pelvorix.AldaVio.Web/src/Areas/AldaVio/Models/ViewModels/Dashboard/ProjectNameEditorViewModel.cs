using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// Editor of the project name widget: which names it shows ("both", "project" or "team").
	/// </summary>
	public class ProjectNameEditorViewModel : WidgetEditorViewModel
	{
		public string ShowOption { get; set; }

		public List<SelectListItem> ShowNameOptions { get; set; }
	}
}
