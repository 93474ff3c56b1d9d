/*
 * Turns backlog items into product backlog item view models, either as a whole set together with a
 * feature collection, or one item at a time with or without its feature.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.ProductManagement;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
   public interface IBacklogItemPresenter
   {
      List<BacklogItemViewModel> GetBacklogItemViewModels(BacklogItems backlogItems, FeatureCollection features);
      BacklogItemViewModel GetBacklogItemViewModel(IBacklogItem backlogItem, Feature feature);
      BacklogItemViewModel GetBacklogItemViewModel(IBacklogItem backlogItem);
   }
}
