/*
 * Builds the admin project list view model from a permission flag and catalog nodes grouped under
 * key nodes.
 */
using Microsoft.TeamFoundation.Server.Core;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Admin;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Admin
{
    public interface IProjectListPresenter
    {
        ProjectListViewModel GetProjectListViewModel(bool hasPermission, Dictionary<CatalogNode, List<CatalogNode>> sortedCatalogNodes);
    }
}
