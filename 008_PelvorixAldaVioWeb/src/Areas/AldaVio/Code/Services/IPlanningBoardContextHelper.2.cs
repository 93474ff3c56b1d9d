using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services
{
    public interface IPlanningBoardContextHelper
    {
        /// <summary>
        /// Records which tab is selected on the planning board.
        /// </summary>
        void SelectTab(string tab);
    }
}
