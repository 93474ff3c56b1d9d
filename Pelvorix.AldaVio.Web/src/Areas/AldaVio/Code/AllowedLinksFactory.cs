/*
 * Builds the link view models for a visible work item type by pairing each allowed link from the
 * configuration engine with the assignment field configured for that link's own work item type.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
	public class AllowedLinksFactory : IAllowedLinksFactory
	{
		private readonly IConfigurationEngine configurationEngine;

		public AllowedLinksFactory(IConfigurationEngine configurationEngine)
		{
			this.configurationEngine = configurationEngine;
		}

		public List<AllowedLinkViewModel> CreateAllowedLinkList(VisibleWorkItemType visibleWorkItemType)
		{
			var allowedLinkViewModels = new List<AllowedLinkViewModel>();
			// A null type yields an empty list rather than null, so callers can iterate the result
			// without a check.
			if(null == visibleWorkItemType) return allowedLinkViewModels;
			foreach (var allowedLink in configurationEngine.GetAllowedLinks(visibleWorkItemType))
			{
				string assignmentField = configurationEngine.GetAssignmentFieldFor(allowedLink.WorkItemType);
				allowedLinkViewModels.Add(new AllowedLinkViewModel(allowedLink, assignmentField));
			}
			return allowedLinkViewModels;
		}
	}
}
