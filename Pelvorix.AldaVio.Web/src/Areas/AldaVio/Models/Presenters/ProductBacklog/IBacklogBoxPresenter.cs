/*
 * Builds backlog box view models: a list of them for the given iteration backlogs, and a single
 * box for the root backlog.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
   public interface IBacklogBoxPresenter
   {
      List<BacklogBoxViewModel> GetIterationsViewModels(List<Backlog> backlogs);

      BacklogBoxViewModel GetRootBacklogViewModel(Backlog backlog);
   }
}
