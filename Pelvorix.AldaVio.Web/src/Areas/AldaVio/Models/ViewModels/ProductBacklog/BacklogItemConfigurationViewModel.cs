/*
 * Gathers backlog item settings, namely visible work item types and the rank, team and
 * remaining-work field names, and serializes them to JSON for the client. The constructor fills
 * both the type list and a default type, so neither is null after construction.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog
{
	public class BacklogItemConfigurationViewModel
	{
		public List<VisibleWorkItemTypeViewModel> VisibleWorkItemTypes { get; set; }
		public string RankField { get; set; }
		public string TeamFieldReferenceName { get; set; }
		public string TeamFieldDefaultValue { get; set; }
		public string WorkRemaningField { get; set; }
		public VisibleWorkItemTypeViewModel DefaultVisibleWorkItemType { get; set; }

		public BacklogItemConfigurationViewModel()
		{
			VisibleWorkItemTypes = new List<VisibleWorkItemTypeViewModel>();
			DefaultVisibleWorkItemType = GetDefaultVisibleWorkItemType();
		}

		/// <summary>
		/// Every string member is set to empty and AllowedLinks to an empty list, giving a
		/// placeholder type that serializes without nulls in those members.
		/// </summary>
		public VisibleWorkItemTypeViewModel GetDefaultVisibleWorkItemType()
		{
			return new VisibleWorkItemTypeViewModel
			{
				AllowedLinks = new List<AllowedLinkViewModel>(),
				AssignmentField = string.Empty,
				FilterCssClass = string.Empty,
				Name = string.Empty,
				SelectedAttribute = string.Empty
			};
		}

		/// <summary>
		/// JavaScriptSerializer writes the public properties, so the default type and the type list
		/// both appear in the output.
		/// </summary>
		public string ToJson()
		{
			return new JavaScriptSerializer().Serialize(this);
		}
	}
}
