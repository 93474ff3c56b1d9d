/*
 * Describes a link type allowed for a work item type, together with the name of the assignment
 * field.
 */
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard
{
	public class AllowedLinkViewModel
	{
		public string LinkType { get; set; }
		public string WorkItemType { get; set; }
		public string AssignmentFieldName { get; set; }

		/// <summary>
		/// Copies the link type and work item type from the domain link, so a null link throws.
		/// </summary>
		public AllowedLinkViewModel(WorkItemLink link, string assignmentField) : this(link.LinkType, link.WorkItemType, assignmentField)
		{
		}

		public AllowedLinkViewModel(string linkType, string workItemType, string assignmentField)
		{
			LinkType = linkType;
			WorkItemType = workItemType;
			AssignmentFieldName = assignmentField;
		}
	}
}
