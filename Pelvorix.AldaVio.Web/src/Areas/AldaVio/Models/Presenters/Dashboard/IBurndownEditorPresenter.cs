/*
 * Builds the burndown editor view model from the web context and the selected project, team,
 * iteration and area. The previous iteration and area ids default to 0.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public interface IBurndownEditorPresenter
    {
        BurndownEditorViewModel GetBurndownEditorViewModel(TfsWebContext tfsWebContext,
            string selectedProject, string selectedTeam, bool ignoreTeamClassification, int currentIterationId,
            int currentAreaId, int previousIterationId = 0, int previousAreaId = 0);
    }
}
