using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Project = Microsoft.TeamFoundation.WorkItemTracking.Client.Project;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Services.Team
{
    /// <summary>
    /// Team structure service interface.
    /// </summary>
    public interface ITeamConfigurationService
    {
        /// <summary>
        /// Finds current team iteration, it could be null.
        /// </summary>
        /// <param name="project">WorkItemStore project.</param>
        /// <param name="teamId">The team id.</param>
        /// <returns>Team root iteration.</returns>
        Node FindTeamRootIteration(Project project, string teamId);

        /// <summary>
        /// Finds team root iterations.
        /// </summary>
        /// <param name="project">WorkItemStore project.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="ignoreTeamClassification">A value indicating whether the team classification should be ignored.</param>
        /// <returns>Team root iterations.</returns>
        IEnumerable<Node> FindTeamRootIterations(Project project, string teamId, bool ignoreTeamClassification);

        /// <summary>
        /// Finds team iterations.
        /// </summary>
        /// <param name="project">WorkItemStore project.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="ignoreTeamClassification">A value indicating whether the team classification should be ignored.</param>
        /// <returns>Team iterations.</returns>
        IEnumerable<Node> FindTeamIterations(Project project, string teamId, bool ignoreTeamClassification);

        /// <summary>
        /// Finds team areas.
        /// </summary>
        /// <param name="project">WorkItemStore project.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="ignoreTeamClassification">A value indicating whether the team classification should be ignored.</param>
        /// <returns>Team areas.</returns>
        IEnumerable<Node> FindTeamAreas(Project project, string teamId, bool ignoreTeamClassification);

        /// <summary>
        /// Gets the iteration ids configured for the project's team.
        /// </summary>
        /// <param name="project">WorkItemStore project.</param>
        /// <returns>Iteration ids.</returns>
        IEnumerable<int> FindTeamIterationIds(Project project);

        /// <summary>
        /// Gets the iteration ids configured for the project's team.
        /// </summary>
        /// <param name="project">WorkItemStore project.</param>
        /// <param name="teamId">The team id.</param>
        /// <returns>Iteration ids.</returns>
        IEnumerable<int> FindTeamIterationIds(Project project, string teamId);

        /// <summary>
        /// Gets the teams configured for the project.
        /// </summary>
        /// <param name="project">WorkItemStore project.</param>
        /// <returns>Teams.</returns>
        IEnumerable<TeamFoundationTeam> FindTeams(Project project);

        /// <summary>
        /// Find area ids corresponding to team area configuration.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>List of area ids.</returns>
        List<int> FindTeamAreaIds(Project project);

        /// <summary>
        /// Find area ids corresponding to team area configuration, using the team's settings.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="ignoreTeamClassification">A value indicating whether the team classification should be ignored.</param>
        /// <returns>List of area ids.</returns>
        List<int> FindTeamAreaIds(Project project, string teamId, bool ignoreTeamClassification);

        /// <summary>
        /// Finds the team field with flag = Always value for the project and team.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="teamId">The team id.</param>
        /// <returns>The team field value.</returns>
        IEnumerable<ITeamFieldValue> FindTeamFieldValues(Project project, string teamId);

        /// <summary>
        /// Finds the reference name for the team field from the project's team settings.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="teamId">The team id.</param>
        /// <returns>The field reference name.</returns>
        string FindTeamFieldReferenceName(Project project, string teamId);

        /// <summary>
        /// Finds the default value for the team field.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="teamId">The team id.</param>
        /// <returns>The default value.</returns>
        string FindTeamFieldDefaultValue(Project project, string teamId);
    }
}
