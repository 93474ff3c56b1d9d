/*
 * Contract that maps domain areas to planning board area view models.
 */
using System.Collections.Generic;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.PlanningBoard
{
	public interface IAreaPresenter
	{
		IEnumerable<AreaViewModel> GetAreaViewModels(IEnumerable<Area> areas);
	}
}
