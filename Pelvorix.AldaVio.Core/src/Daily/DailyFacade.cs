using System;
using System.Collections.Generic;
using Pelvorix.AldaVio.Core.Common;
using Pelvorix.AldaVio.Core.Configuration;
using Pelvorix.AldaVio.Core.Daily.Configuration;
using Pelvorix.AldaVio.Core.Daily.History;
using Pelvorix.AldaVio.Core.Daily.Models;
using Pelvorix.AldaVio.Core.Tfs;

namespace Pelvorix.AldaVio.Core.Daily
{
    /// <summary>
    /// The one entry point of the stand-up screen and its API; each call goes to the daily service
    /// that does the work.
    /// </summary>
    public class DailyFacade
    {
        private readonly IDailyQueryService dailyQueryService;
        private readonly ISprintSummaryService sprintSummaryService;
        private readonly DailyFilterService dailyFilterService;
        private readonly WorkItemDisplayConfigurationService workItemDisplayConfigurationService;
        private readonly IDailyConfigurationService dailyConfigurationService;
        private readonly ITeamService teamService;
        private readonly IDailyTfsTemplateService dailyTfsTemplateService;
        private readonly IWorkItemHistoryService workItemHistoryService;
        private readonly IWorkItemService workItemService;
        private readonly IProjectConfigurationService projectConfigurationService;

        public DailyFacade(IDailyQueryService dailyQueryService, ISprintSummaryService sprintSummaryService,
            DailyFilterService dailyFilterService, WorkItemDisplayConfigurationService workItemDisplayConfigurationService,
            IDailyConfigurationService dailyConfigurationService, ITeamService teamService,
            IDailyTfsTemplateService dailyTfsTemplateService, IWorkItemHistoryService workItemHistoryService,
            IWorkItemService workItemService, IProjectConfigurationService projectConfigurationService)
        {
            this.dailyQueryService = dailyQueryService;
            this.sprintSummaryService = sprintSummaryService;
            this.dailyFilterService = dailyFilterService;
            this.workItemDisplayConfigurationService = workItemDisplayConfigurationService;
            this.dailyConfigurationService = dailyConfigurationService;
            this.teamService = teamService;
            this.dailyTfsTemplateService = dailyTfsTemplateService;
            this.workItemHistoryService = workItemHistoryService;
            this.workItemService = workItemService;
            this.projectConfigurationService = projectConfigurationService;
        }

        public IEnumerable<DailyWorkItem> GetWorkItems(string project, int? iterationId, int? areaId, Guid teamId)
        {
            // Work item reads are scoped to the team, so the project configuration is fetched per
            // team, not per project.
            return dailyQueryService.GetAllWorkItems(project, iterationId, areaId, GetProjectConfiguration(project, teamId), teamId);
        }

        /// <summary>
        /// Gives one requirement with its tasks, or nothing when it lies outside the given
        /// iteration, area or team.
        /// </summary>
        public IEnumerable<DailyWorkItem> GetSelectedWorkItems(string project, int requirementId, int? iterationId, int? areaId, Guid teamId)
        {
            return dailyQueryService.GetWorkItem(project, requirementId, iterationId, areaId, GetProjectConfiguration(project, teamId), teamId);
        }

        public SprintSummary GetSprintSummary(string project, int iterationId)
        {
            // The sprint summary is not team-scoped; it takes only the project and the iteration.
            return sprintSummaryService.GetSprintSummary(project, iterationId);
        }

        public IEnumerable<DailyWorkItem> GetImpediments(string project, int? iterationId, int? areaId, Guid teamId)
        {
            return dailyQueryService.GetImpediments(project, iterationId, areaId, GetProjectConfiguration(project, teamId), teamId);
        }

        public IEnumerable<DailyWorkItem> GetBlockedTasks(string project, int? iterationId, int? areaId, Guid teamId)
        {
            return dailyQueryService.GetBlockedTasks(project, iterationId, areaId, GetProjectConfiguration(project, teamId), teamId);
        }

        /// <summary>
        /// The team's iterations and areas, each with the given one selected.
        /// </summary>
        public object GetFilters(string project, Guid teamId, int iterationId, int areaId)
        {
            // The property names Iterations and Areas are the shape callers receive, so renaming
            // them changes the response.
            return new
            {
                Iterations = dailyFilterService.GetIterations(project, teamId, iterationId),
                Areas = dailyFilterService.GetAreas(project, teamId, areaId)
            };
        }

        public IEnumerable<WorkItemDisplayConfiguration> GetWorkItemColors(Guid projectGuid)
        {
            // Looked up by project guid, unlike the other calls, which take the project name.
            return workItemDisplayConfigurationService.GetWorkItemDisplayConfigurations(projectGuid);
        }

        public DailyConfiguration GetConfiguration(string projectName)
        {
            // Keyed by project name only, so every team of a project shares one daily
            // configuration.
            return dailyConfigurationService.GetConfiguration(projectName);
        }

        public void SaveConfiguration(DailyConfiguration configuration)
        {
            dailyConfigurationService.SaveConfiguration(configuration);
        }

        public Team GetTeam(Guid teamId)
        {
            return teamService.GetTeam(teamId);
        }

        public IEnumerable<TemplateStatus> GetTemplateStatuses(string project)
        {
            return dailyTfsTemplateService.GetTemplateStatuses(project);
        }

        public IList<HistoricInformation> GetHistoricInformation(string project, int[] workItemIds)
        {
            return workItemHistoryService.GetHistoricInformation(project, workItemIds);
        }

        public void SetWorkItemState(int workItemId, string state)
        {
            // State and assignee use fixed field names, so these writes need no project
            // configuration.
            workItemService.ChangeState(workItemId, state);
        }

        public void SetWorkItemAssignee(int workItemId, string assignee)
        {
            workItemService.ChangeAssignee(workItemId, assignee);
        }

        public void SetWorkItemAssigneeAndState(int workItemId, string assignee, string state)
        {
            // One save for both fields, so assignee and state change together or not at all.
            workItemService.ChangeAssigneeAndState(workItemId, assignee, state);
        }

        private ProjectConfiguration GetProjectConfiguration(string project, Guid teamId)
        {
            // The team id is passed in the default "D" format: 32 lowercase hex digits in groups
            // of 8-4-4-4-12 joined by hyphens.
            return projectConfigurationService.GetProjectConfiguration(project, teamId.ToString());
        }
    }
}
