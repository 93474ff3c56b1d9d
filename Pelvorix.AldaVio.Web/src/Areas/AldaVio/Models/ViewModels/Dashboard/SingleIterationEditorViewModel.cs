using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// Editor state of the widgets bound to one iteration: project, team and iteration choices.
	/// </summary>
	public class SingleIterationEditorViewModel
	{
		public List<SelectListItem> Projects { get; set; }

		public List<SelectListItem> Teams { get; set; }

		public List<SelectListItem> Iterations { get; set; }

		public string SelectedProject { get; set; }

		public string SelectedTeam { get; set; }

		public int SelectedIteration { get; set; }

		public bool IgnoreTeamClassification { get; set; }

		public WidgetSizeEditorViewModel WidgetSizeEditorViewModel { get; set; }
	}
}
