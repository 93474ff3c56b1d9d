/*
 * Holds the state of a burndown widget editor form: select lists for projects, teams, iterations
 * and areas, the selected project and team, integer default and reference values for iteration and
 * area, a flag for ignoring team classification, and nested widget size settings.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard
{
	public class BurndownEditorViewModel
	{
		/// <summary>
		/// Starts every list empty so that they can be enumerated before anything fills them.
		/// </summary>
		public BurndownEditorViewModel()
		{
			Projects = new List<SelectListItem>();
			Teams = new List<SelectListItem>();
			Iterations = new List<SelectListItem>();
			Areas = new List<SelectListItem>();
		}

		public string Name { get; set; }

		public List<SelectListItem> Projects { get; set; }

		public List<SelectListItem> Teams { get; set; }

		public List<SelectListItem> Iterations { get; set; }

		public List<SelectListItem> Areas { get; set; }

		public string SelectedProject { get; set; }

		public string SelectedTeam { get; set; }

		public int DefaultIteration { get; set; }

		public int DefaultArea { get; set; }

		public int ReferenceIteration { get; set; }

		public int ReferenceArea { get; set; }

		public bool IgnoreTeamClassification { get; set; }

        public WidgetSizeEditorViewModel WidgetSizeEditorViewModel { get; set; }
    }
}
