/*
 * Describes one iteration box in a nested backlog tree, with its dates as preformatted strings,
 * CSS classes for level, selection, statistics and children, a tooltip and child iterations.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
	public class BacklogBoxViewModel
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string StartDate { get; set; }
		public string EndDate { get; set; }
		public string LevelCssClass { get; set; }
		public string SelectedCssClass { get; set; }
		public string StatisticsCssClass { get; set; }
		public string StatisticsButtonCssClass { get; set; }
		public string ChildrenCssClass { get; set; }
		public string ChildrenButtonCssClass { get; set; }
		public List<BacklogBoxViewModel> Iterations{ get; set; }
		public string InformationTooltip { get; set; }

		public string Path { get; set; }

		/// <summary>
		/// Iterations begins as an empty list, so a box with no children still exposes a usable
		/// collection.
		/// </summary>
		public BacklogBoxViewModel()
        {
            Iterations = new List<BacklogBoxViewModel>();
        }
    }
}
