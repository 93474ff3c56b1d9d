namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.PlanningBoard
{
    using System.Collections.Generic;
    using Pelvorix.AldaVio.Domain.Models;
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard;

    public interface IAreaPresenter
    {
        /// <summary>
        /// Maps each domain area to one view model for the planning board.
        /// </summary>
        IEnumerable<AreaViewModel> GetAreaViewModels(IEnumerable<Area> areas);
    }
}
