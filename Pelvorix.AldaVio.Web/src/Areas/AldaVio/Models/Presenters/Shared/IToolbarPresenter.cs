/*
 * Supplies a toolbar view model of the task board kind, taking no arguments.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared
{
   public interface IToolbarPresenter
   {
      ToolbarViewModel GetToolbarViewModel();
   }
}
