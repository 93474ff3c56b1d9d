/*
 * Supplies widget editor dropdown items for projects, teams, iterations, areas and work item
 * types. Each list after projects is narrowed by project id and, after teams, by team id, with the
 * current selection passed alongside. FillBaseViewModel fills the shared editor view model from a
 * widget configuration.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using Pelvorix.AldaVio.Core.Widget;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    public interface IWidgetEditorService
    {
        IEnumerable<SelectListItem> GetProjects(string selectedProjectGuid);
        IEnumerable<SelectListItem> GetTeams(Guid projectGuid, string selectedTeamId);
        IEnumerable<SelectListItem> GetIterations(Guid projectGuid, string teamId, bool ignoreTeamClassification, int selectedIterationId);
        IEnumerable<SelectListItem> GetAreas(Guid projectGuid, string teamId, bool ignoreTeamClassification, int selectedAreaId);
        IEnumerable<SelectListItem> GetWorkItemTypes(Guid projectGuid, string teamId, IEnumerable<string> selectedWorkItemTypes);
        void FillBaseViewModel(WidgetConfiguration config, WidgetEditorViewModel model);
    }
}
