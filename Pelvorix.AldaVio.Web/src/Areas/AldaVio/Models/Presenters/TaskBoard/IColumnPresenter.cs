/*
 * Builds task board column view models from configured columns, backlog items and the work item
 * type names that allow children.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard
{
   public interface IColumnPresenter
   {
      IEnumerable<ColumnViewModel> GetColumnsViewModels(
         Columns columns,
         BacklogItems backlogItems,
         List<string> typesAllowingChildren);
   }
}
