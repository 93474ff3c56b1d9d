/*
 * Data for a child-items popup: the parent backlog item and the links allowed from it.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels
{
    public class ChildItemsPopupViewModel
    {
        public IBacklogItem ParentItem { get; set; }

        public IEnumerable<AllowedLinkViewModel> AllowedLinks { get; set; }
    }
}
