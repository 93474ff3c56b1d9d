/*
 * Maps domain team fields to team field view models, taking one sequence and returning another.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
   public interface ITeamFieldPresenter
   {
      IEnumerable<TeamFieldViewModel> GetTeamFieldsViewModels(IEnumerable<TeamField> teamFields);
   }
}
