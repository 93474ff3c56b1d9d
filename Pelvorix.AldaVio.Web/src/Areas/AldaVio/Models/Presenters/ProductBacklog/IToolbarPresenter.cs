/*
 * Derives the product backlog toolbar view model from an already built backlog content view model.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
   public interface IToolbarPresenter
   {
      ToolbarViewModel GetToolbarViewModel(BacklogContentViewModel backlogContentViewModel);
   }
}
