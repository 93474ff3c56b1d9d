/*
 * Declares the presenter that maps domain data into product management view models. One method
 * builds the whole page model from a request context, a feature work item type name and a feature
 * list. Another builds a model from a type name and the available feature type names. Two more
 * build view models for a single feature and a single backlog item.
 */
using System.Collections.Generic;
using Microsoft.TeamFoundation.Framework.Server;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductManagement;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductManagement
{
    public interface IProductManagementPresenter
    {
        ProductManagementViewModel GetProductManagementViewModel(TeamFoundationRequestContext teamFoundationRequestContext, string featureWorkItemType, IList<Feature> features);

        FeatureTypeRequiredViewModel GetFeatureTypeRequiredViewModel(TeamFoundationRequestContext teamFoundationRequestContext, string typeName, IEnumerable<string> availableFeatureTypes);

        FeatureViewModel GetFeatureViewModel(Feature feature);

        BacklogItemViewModel GetBacklogItemViewModel(IBacklogItem backlogItem);
    }
}
