/*
 * Builds the sprint goal view model for one backlog.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public interface ISprintGoalPresenter
    {
        SprintGoalViewModel GetSprintGoalViewModel(Backlog backlog);
    }
}
