/*
 * Declares a parameterless contract that supplies the planning board toolbar view model.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.PlanningBoard
{
    using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.PlanningBoard;

    public interface IToolbarPresenter
    {
        ToolbarViewModel GetToolbarViewModel();
    }
}
