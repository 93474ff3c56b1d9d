/*
 * Produces the display model for the project name widget. It looks up the configured project and
 * team by GUID, then decides from the Show setting which names appear.
 */
using Pelvorix.AldaVio.Core;
using Pelvorix.AldaVio.Core.Tfs;
using Pelvorix.AldaVio.Core.Widget.ProjectName;
using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Widget
{
    internal class ProjectNameWidgetService : IProjectNameWidgetService
    {
        private readonly IProjectDao _projectDao;
        private readonly ITeamDao _teamDao;

        public ProjectNameWidgetService(IProjectDao projectDao, ITeamDao teamDao)
        {
            _projectDao = projectDao;
            _teamDao = teamDao;
        }

        public ProjectNameWidgetViewModel GetData(ProjectNameConfiguration widgetConfiguration)
        {
            // ProjectGuid and Team must both hold GUID text, because the Guid constructor throws
            // on a string it cannot parse.
            var projectGuid = new Guid(widgetConfiguration.ProjectGuid);
            var project = _projectDao.GetProject(projectGuid);

            // A found project's current name overwrites the stored name in the configuration
            // object; if no project is found, the previously stored Project name is shown instead.
            if(project != null)
            {
                widgetConfiguration.Project = project.Name;
            }

            var team = _teamDao.GetTeam(new Guid(widgetConfiguration.Team));

            // Show maps to the flags as follows: "both" sets both true, "project" sets only
            // ShowProjectName, "team" sets only ShowTeamName, and any other value leaves both
            // false.
            var vm = new ProjectNameWidgetViewModel
            {
                Project = widgetConfiguration.Project,
                Team = team.Name,
                Iteration = widgetConfiguration.Iteration.TakeLastPath(false),
                ShowProjectName = widgetConfiguration.Show == "both" || widgetConfiguration.Show == "project",
                ShowTeamName = widgetConfiguration.Show == "both" || widgetConfiguration.Show == "team"
            };

            return vm;
        }
    }
}
