/*
 * Defines how backlog items, with their project name, team, backlog and area, become the view
 * model for the work item list widget.
 */
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
   public interface IWorkItemListWidgetPresenter
   {
      WorkItemListWidgetViewModel GetWorkItemListWidgetViewModel(
         BacklogItems backlogItems,
         string projectName,
         string team,
         Backlog backlog,
         Area area);
   }
}
