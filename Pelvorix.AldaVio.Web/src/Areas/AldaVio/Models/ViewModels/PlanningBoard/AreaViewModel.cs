/*
 * One node of the planning board area tree: name, CSS classes and child nodes.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard
{
	public class AreaViewModel
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string LevelCssClass { get; set; }
		public string SelectedCssClass { get; set; }
		public string ChildrenCssClass { get; set; }
		public string ChildrenButtonCssClass { get; set; }

		public List<AreaViewModel> Areas { get; set; }

		/// <summary>
		/// Areas starts empty so that tree building can append children to it directly.
		/// </summary>
		public AreaViewModel()
		{
			Areas = new List<AreaViewModel>();
		}
	}
}
