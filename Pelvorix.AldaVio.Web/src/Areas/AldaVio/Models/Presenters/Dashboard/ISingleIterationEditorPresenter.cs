/*
 * Builds the single-iteration editor view model from the web context, the selected project, team
 * and iteration, a team classification flag, and a minimum height and width.
 */
using Microsoft.TeamFoundation.Server.WebAccess;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
    public interface ISingleIterationEditorPresenter
    {
        SingleIterationEditorViewModel GetSingleIterationEditorViewModel(TfsWebContext tfsWebContext, 
            string selectedProject, string selectedTeam, bool ignoreTeamClassification, int selectedIterationId,
            int minHeight, int minWidth);
    }
}
