/*
 * Builds a base work item query from the project configuration and the selected project,
 * iteration, team and area, all given as strings.
 */
namespace Pelvorix.AldaVio.Core.Widget
{
    using Tfs;
    using Configuration;

    public interface IWidgetQueryBuilder
    {
        WorkItemQuery CreateBaseWorkItemQuery(ProjectConfiguration projectConfig, string selectedProject, string selectedIteration,
            string selectedTeam, string selectedArea, bool showHiddenIterations);
    }
}
