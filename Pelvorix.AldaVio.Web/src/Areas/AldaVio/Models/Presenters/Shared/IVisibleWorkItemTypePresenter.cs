/*
 * Supplies the sequence of visible work item type view models, taking no arguments.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared
{
   public interface IVisibleWorkItemTypePresenter
   {
      IEnumerable<VisibleWorkItemTypeViewModel> GetVisibleWorkItemTypeViewModels();
   }
}
