using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	/// <summary>
	/// Editor state of the velocity chart: project, team, area and any number of selected
	/// iterations (every selected iteration is marked in Iterations).
	/// </summary>
	public class VelocityChartEditorViewModel
	{
		public List<SelectListItem> Projects { get; set; }

		public List<SelectListItem> Teams { get; set; }

		public List<SelectListItem> Iterations { get; set; }

		public List<SelectListItem> Areas { get; set; }

		public string SelectedProject { get; set; }

		public string SelectedTeam { get; set; }

		public bool IgnoreTeamClassification { get; set; }

		public WidgetSizeEditorViewModel WidgetSizeEditorViewModel { get; set; }
	}
}
