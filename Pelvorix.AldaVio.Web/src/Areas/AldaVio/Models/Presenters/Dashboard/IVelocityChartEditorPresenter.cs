/*
 * Declares how the velocity chart editor's view model is built from the web access context, the
 * chosen project and team, the team classification flag, and the selected iteration and area ids.
 */
using System.Collections.Generic;

using Microsoft.TeamFoundation.Server.WebAccess;

using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.Dashboard;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.Dashboard
{
   public interface IVelocityChartEditorPresenter
   {
      VelocityChartEditorViewModel GetEditorViewModel(TfsWebContext tfsWebContext, string selectedProject, string selectedTeam, bool ignoreTeamClassification, List<int> selectedIterationIds, int selectedAreaId);
   }
}
