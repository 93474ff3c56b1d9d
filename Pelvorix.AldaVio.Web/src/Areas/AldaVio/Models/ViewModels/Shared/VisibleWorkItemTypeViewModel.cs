/*
 * Describes one work item type as the toolbar shows it: name, assignment field, allowed links,
 * filter checkbox class, quick-add selection attribute and color.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared
{
	public class VisibleWorkItemTypeViewModel
	{
		public string Name { get; set; }
		public string AssignmentField { get; set; }
		public List<AllowedLinkViewModel> AllowedLinks { get; set; }
		public string FilterCssClass { get; set; }
		/// <summary>
		/// Holds either selected="selected" or an empty string.
		/// </summary>
		public string SelectedAttribute { get; set; }
		public string Color { get; set; }
	}
}
