namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.TaskBoard
{
    /// <summary>
    /// The task board toolbar, served as the shared task board toolbar presenter.
    /// </summary>
    public interface ISprintBacklogToolbarPresenter : Shared.IToolbarPresenter
    {
    }
}
