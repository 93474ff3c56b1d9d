/*
 * Builds the sprint goal view model from a project, a backlog and an area.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Shared;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Shared
{
   public interface ISprintGoalPresenter
   {
      SprintGoalViewModel GetSprintGoalViewModel(IProject project, Backlog backlog, Area area);
   }
}
