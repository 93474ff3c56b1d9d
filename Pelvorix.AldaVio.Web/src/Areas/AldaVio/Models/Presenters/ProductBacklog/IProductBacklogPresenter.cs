/*
 * Supplies the product backlog page: its full view model, one numbered content page for a feature
 * collection, features not done overall or within one area, and the feature links for given
 * backlog item ids.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Core.ProductBacklog;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.ProductManagement;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
   public interface IProductBacklogPresenter
   {
      ProductBacklogViewModel GetProductBacklogViewModel();

      BacklogContentViewModel GetBacklogContentViewModel(FeatureCollection features, int page);
      IEnumerable<WorkItem> GetFeaturesNotDone();
      IEnumerable<WorkItem> GetFeaturesByAreaNotDone(int areaId);
      IEnumerable<BacklogItemsFeatureLink> GetBacklogItemsFeatureLinks(IEnumerable<int> backlogItemIds);
   }
}
