/*
 * Declares one contract that builds a story point burndown view model from burndown points and
 * names.
 */
namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    using Domain.Daos;
    using ViewModels.Dashboard;

    public interface IStoryPointBurndownPresenter
    {
        StoryPointBurndownViewModel GetStoryPointBurndownViewModel(BurndownPoints burndownPoints, string iterationName, string areaName);
    }
}
