/*
 * Produces the whole task board view model for the sprint backlog, taking no arguments.
 */
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard
{
   public interface ISprintBacklogPresenter
   {
      TaskBoardViewModel GetTaskBoardViewModel();
   }
}
