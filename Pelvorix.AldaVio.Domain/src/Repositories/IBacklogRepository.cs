using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Projects;
using System;
using System.Collections.Generic;

#nullable enable
namespace Pelvorix.AldaVio.Domain.Repositories
{
    /// <summary>
    /// Backlog (iteration) lookups. Overloads without includeDetails do not load details; pass true
    /// when dates or capacity are needed.
    /// </summary>
    public interface IBacklogRepository
    {
        /// <summary>
        /// Gets the root backlog (not loading details).
        /// </summary>
        /// <param name="project">Project.</param>
        /// <returns>The root backlog.</returns>
        Backlog GetRootBacklog(IProject project);

        /// <summary>
        /// Gets the backlog (not loading details).
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="teamId">The team id.</param>
        /// <returns>The root backlog.</returns>
        Backlog GetRootBacklog(IProject project, string teamId);

        /// <summary>
        /// Gets the root backlog.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="includeDetails">Include details.</param>
        /// <returns>The root backlog.</returns>
        Backlog GetRootBacklog(IProject project, bool includeDetails);

        /// <summary>
        /// Gets the root backlog.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="includeDetails">Include details.</param>
        /// <returns>The root backlog.</returns>
        Backlog GetRootBacklog(IProject project, string teamId, bool includeDetails);

        /// <summary>
        /// Gets the requested backlog (not loading the details).
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="backlogId">Backlog id.</param>
        /// <returns>The backlog with the requested id.</returns>
        Backlog GetBacklog(IProject project, int backlogId);

        /// <summary>
        /// Gets the requested backlog (not loading the details).
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="ignoreTeamClassification">A value indicating whether the team classification should be ignored.</param>
        /// <param name="backlogId">Backlog id.</param>
        /// <returns>The backlog with the requested id.</returns>
        Backlog GetBacklog(IProject project, string teamId, bool ignoreTeamClassification, int backlogId);

        /// <summary>
        /// Gets the requested backlog.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="ignoreTeamClassification">A value indicating whether the team classification should be ignored.</param>
        /// <param name="backlogId">Backlog id.</param>
        /// <param name="includeDetails">Include details.</param>
        /// <returns>The backlog with the requested id.</returns>
        Backlog GetBacklog(IProject project, string teamId, bool ignoreTeamClassification, int backlogId, bool includeDetails);

        /// <summary>
        /// Gets the requested backlog.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="backlogId">Backlog id.</param>
        /// <param name="includeDetails">Include details.</param>
        /// <returns>The backlog with the requested id.</returns>
        Backlog GetBacklog(IProject project, int backlogId, bool includeDetails);

        /// <summary>
        /// Gets the backlog (not loading the details).
        /// </summary>
        /// <param name="projectName">Project Name.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="ignoreTeamClassification">A value indicating whether the team classification should be ignored.</param>
        /// <param name="backlogId">Backlog id.</param>
        /// <returns>The backlog with the requested id.</returns>
        Backlog GetBacklog(string projectName, string teamId, bool ignoreTeamClassification, int backlogId);

        /// <summary>
        /// Gets the requested backlog.
        /// </summary>
        /// <param name="projectName">Project Name.</param>
        /// <param name="backlogId">Backlog id.</param>
        /// <param name="includeDetails">Include details.</param>
        /// <returns>The backlog with the requested id.</returns>
        Backlog GetBacklog(string projectName, int backlogId, bool includeDetails);

        /// <summary>
        /// Get the backlog list (not loading details).
        /// </summary>
        /// <param name="project">Project.</param>
        /// <returns>The backlog list.</returns>
        List<Backlog> GetBacklogs(IProject project);

        /// <summary>
        /// Get the backlog list (not loading details).
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="ignoreTeamClassification">A value indicating whether the team classification should be ignored.</param>
        /// <returns>The backlog list.</returns>
        List<Backlog> GetBacklogs(IProject project, string teamId, bool ignoreTeamClassification);

        /// <summary>
        /// Gets the backlogs with details.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <returns>The backlog list (with details).</returns>
        List<Backlog> GetBacklogsWithDetails(IProject project);

        /// <summary>
        /// Gets the backlog list.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="ignoreTeamClassification">A value indicating whether the team classification should be ignored.</param>
        /// <param name="includeDetails">A value indicating whether detailed information should be included in the resulting list.</param>
        /// <returns>The backlog list.</returns>
        IEnumerable<Backlog> GetFlatBacklogList(IProject project, string teamId, bool ignoreTeamClassification, bool includeDetails);

        /// <summary>
        /// Gets the leaf backlogs with details under the given id.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="ignoreTeamClassification">A value indicating whether the team classification should be ignored.</param>
        /// <param name="iterationId">Root iteration id.</param>
        /// <returns>The backlog list, leaf ones (with details).</returns>
        List<Backlog> GetLeafBacklogsWithDetailsUnder(IProject project, string teamId, bool ignoreTeamClassification, int iterationId);

        /// <summary>
        /// Gets the leaf backlogs under the given id.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="teamId">The team id.</param>
        /// <param name="ignoreTeamClassification">A value indicating whether the team classification should be ignored.</param>
        /// <param name="iterationId">Root iteration id.</param>
        /// <returns>The backlog list, leaf ones.</returns>
        List<Backlog> GetLeafBacklogsUnder(IProject project, string teamId, bool ignoreTeamClassification, int iterationId);

        /// <summary>
        /// Update start date, calc new end date.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="backlogId">Backlog id.</param>
        /// <param name="date">New date.</param>
        /// <param name="endDate">Calculated end date.</param>
        void UpdateStartDate(IProject project, int backlogId, DateTime date, out DateTime endDate);

        /// <summary>
        /// Update end date, calc new start date.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="backlogId">Backlog id.</param>
        /// <param name="date">New date.</param>
        /// <param name="startDate">Calculated start date.</param>
        void UpdateEndDate(IProject project, int backlogId, DateTime date, out DateTime startDate);

        /// <summary>
        /// Gets the backlog name.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="backlogId">Backlog id.</param>
        /// <returns>The name.</returns>
        string GetBacklogName(IProject project, int backlogId);

        /// <summary>
        /// Plain lookup by id, unlike GetValidBacklog.
        /// </summary>
        Backlog FindById(IProject project, int backlogId);

        /// <summary>
        /// Validating counterpart of FindById.
        /// </summary>
        Backlog GetValidBacklog(IProject project, int backlogId);

        /// <summary>
        /// Loads details for a backlog already fetched without them.
        /// </summary>
        /// <summary>
        /// The iteration selected on the custom boards, or null when none is selected.
        /// </summary>
        Backlog? GetFastTrackBacklog(IProject project);

        IterationDetails GetBacklogDetails(Backlog backlog);
    }
}
