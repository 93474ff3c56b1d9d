/*
 * Builds the list of allowed link view models for one visible work item type.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Services.Configuration.Types;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public interface IAllowedLinksFactory
    {
        List<AllowedLinkViewModel> CreateAllowedLinkList(VisibleWorkItemType visibleWorkItemType);
    }
}
