using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.TaskBoard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters
{
	public interface IToolbarPresenter
	{
		/// <summary>
		/// Builds the toolbar view model; ToolbarPresenter implements it for the planning board.
		/// </summary>
		ToolbarViewModel GetToolbarViewModel();
	}
}
