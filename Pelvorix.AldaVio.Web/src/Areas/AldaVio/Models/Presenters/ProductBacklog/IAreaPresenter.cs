/*
 * Maps a sequence of domain areas to a sequence of area view models for the product backlog.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
   public interface IAreaPresenter
   {
      IEnumerable<AreaViewModel> GetAreaViewModels(IEnumerable<Area> areas);
   }
}
