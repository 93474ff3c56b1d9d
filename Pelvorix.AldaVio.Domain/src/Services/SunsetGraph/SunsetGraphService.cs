/*
 * Produces the data for the sunset graph. It loads the project, checks that story points and
 * business value are configured, and fetches the leaf backlogs under the iteration. For each
 * backlog that has an end date, taken in end date order, it runs one burndown query scoped by
 * iteration, area and optionally team. The story points it returns are summed into optional,
 * important and mandatory buckets, chosen by business value, with planned and done totals for
 * each. SunsetGraphProjection.CalculateTrends then adds trend lines, which depend on the points'
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Daos.Wiql;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Domain.Services.Team;

namespace Pelvorix.AldaVio.Domain.Services.SunsetGraph
{
    public class SunsetGraphService : ISunsetGraphService
    {
        private readonly IApplicationContext applicationContext;
        private readonly IBacklogRepository backlogRepository;
        private readonly IWorkItemDao workItemDao;
        private readonly IConfigurationEngine configurationEngine;
        private readonly IProjectDao projectDao;
        private readonly ITeamConfigurationService teamConfigurationService;
        private readonly IProjectRepository projectRepository;

        public SunsetGraphService(
            IApplicationContext applicationContext,
            IBacklogRepository backlogRepository,
            IWorkItemDao workItemDao,
            IConfigurationEngine configurationEngine,
            IProjectDao projectDao,
            ITeamConfigurationService teamConfigurationService,
            IProjectRepository projectRepository)
        {
            this.applicationContext = applicationContext;
            this.backlogRepository = backlogRepository;
            this.workItemDao = workItemDao;
            this.configurationEngine = configurationEngine;
            this.projectDao = projectDao;
            this.teamConfigurationService = teamConfigurationService;
            this.projectRepository = projectRepository;
        }

        /// <summary>
        /// Builds one chart point per leaf backlog under the iteration, then fills in the trend
        /// lines. Throws AldaVioException before any query runs if story points or business
        /// value are not configured.
        /// </summary>
        public List<SunsetGraphPlannedBacklogPoint> BuildPointList(string projectName, string teamId, bool ignoreTeamClassification, int iterationId, int areaId)
        {
            IProject project = projectRepository.GetProject(projectName, teamId);

            VerifyExistenceOfRequiredFields(project);

            List<Backlog> backlogs = backlogRepository.GetLeafBacklogsUnder(project, teamId, ignoreTeamClassification, iterationId);
            List<SunsetGraphPlannedBacklogPoint> calculatedPoints = this.CalculatePoints(backlogs, project, teamId, ignoreTeamClassification, iterationId, areaId);
            // Trends are filled in only after every point exists, because each trend builds on the
            // previous point and on a velocity taken from all past points.
            SunsetGraphProjection.CalculateTrends(calculatedPoints);
            return calculatedPoints;
        }

        private void VerifyExistenceOfRequiredFields(IProject project)
        {
            // Story points are checked first, so when both fields are missing the story points
            // message is the one reported.
            if (!project.AldaVioConfiguration.Features.Statistics.StoryPointsField.IsConfigured)
                throw new AldaVioException(Properties.Resources.StoryPointsFieldMustBeConfigured);

            if (!project.AldaVioConfiguration.Features.Statistics.BusinessValueField.IsConfigured)
                throw new AldaVioException(Properties.Resources.BusinessValueFieldMustBeConfigured);
        }

        private List<SunsetGraphPlannedBacklogPoint> CalculatePoints(IEnumerable<Backlog> backlogs, IProject project, 
            string teamId, bool ignoreTeamClassification, int iterationId, int areaId)
        {
            WorkItemQueryEngine workItemQueryEngine = new WorkItemQueryEngine(applicationContext.WorkItemStore);

            // Here the last task board column serves as the done column.
            Column doneColumn = project.AldaVioConfiguration.TaskBoard.Columns.Last();
            var storyPointsField = project.AldaVioConfiguration.Features.Statistics.StoryPointsField;
            var businessValueField = project.AldaVioConfiguration.Features.Statistics.BusinessValueField;

            // Business value bounds come from the settings stored for this project's Guid.
            ProjectSettings projectSettings = this.applicationContext.ProjectSettings.For(project.Guid);
            
            int dashboardSunsetGraphOptionalUpperBound = projectSettings.DashboardSunsetGraphOptionalUpperBound;
            int dashboardSunsetGraphImportantUpperBound = projectSettings.DashboardSunsetGraphImportantUpperBound;
            
            // Built once and reused for every backlog; only the as-of date passed to FormatQuery
            // changes per backlog.
            BurndownQueryBuilder queryBuilder = this.CreateQueryBuilder(project, teamId, ignoreTeamClassification, iterationId, areaId);
            List<SunsetGraphPlannedBacklogPoint> calculatedPoints = new List<SunsetGraphPlannedBacklogPoint>();
            // Backlogs without an end date produce no point. Ordering by end date makes list
            // position follow the calendar, which the projection's per-index coefficients depend
            // on.
            foreach (Backlog backlog in backlogs.Where(b => b.EndDate.HasValue).OrderBy(b => b.EndDate))
            {
                SunsetGraphPlannedBacklogPoint point = this.SunsetGraphPlannedBacklogPoint(
                    backlog, 
                    queryBuilder, 
                    storyPointsField, 
                    businessValueField, 
                    doneColumn,
                    dashboardSunsetGraphOptionalUpperBound,
                    dashboardSunsetGraphImportantUpperBound,
                    workItemQueryEngine);
                calculatedPoints.Add(point);
            }
            return calculatedPoints;
        }

        private SunsetGraphPlannedBacklogPoint SunsetGraphPlannedBacklogPoint(Backlog backlog, BurndownQueryBuilder queryBuilder, FeatureField storyPointsField, FeatureField businessValueField, Column doneColumn, int dashboardSunsetGraphOptionalUpperBound, int dashboardSunsetGraphImportantUpperBound, WorkItemQueryEngine workItemQueryEngine)
        {
            // A future end date yields null. Otherwise the query is bounded at the end of the
            // backlog's end day.
            var effectiveEndDate = backlog.EndDate.GetValueOrDefault().IsFuture()
                    ? (DateTime?)null
                    : backlog.EndDate.GetValueOrDefault().Date.EndOfDay();

            var result = workItemQueryEngine.Execute(queryBuilder.FormatQuery(effectiveEndDate));
            SunsetGraphPlannedBacklogPoint point = new SunsetGraphPlannedBacklogPoint
            {
                Backlog = backlog,
                IterationName = backlog.Name,
                IterationPath = backlog.Path
            };
            var backlogIsPastOrCurrent = backlog.IsPastOrCurrent();
            // Work items the user cannot access are skipped.
            foreach (WorkItem workItem in result.Cast<WorkItem>().Where(w => (!w.IsAccessDenied)))
            {
                var workItemIsDone = IsDone(workItem, doneColumn);
                var workItemStoryPoints = GetStoryPointsFromWorkItem(workItem, storyPointsField);
                // Done points count only for past or current backlogs, so a future backlog reports
                // zero done even if its items are in a done state.
                var workItemDoneStoryPoints = backlogIsPastOrCurrent && workItemIsDone ? workItemStoryPoints : 0;

                var canCalculateBusinessValue = businessValueField.CanCalculateFor(workItem);
                // An item whose business value cannot be calculated adds nothing, not even its
                // planned story points.
                if (!canCalculateBusinessValue)
                    continue;

                // A null business value becomes 0 and therefore falls in the lowest bucket
                // whenever the optional bound is at least 0.
                var businessValue = Convert.ToDouble(workItem.Fields[businessValueField.ReferenceName].Value ?? 0);

                // Example: with an optional bound of 10 and an important bound of 50, a value of
                // 10 is optional, 30 is important and 80 is mandatory.
                if (businessValue <= dashboardSunsetGraphOptionalUpperBound)
                {
                    point.PlannedOptional += workItemStoryPoints;
                    point.DoneOptional += workItemDoneStoryPoints;
                }
                else if (businessValue <= dashboardSunsetGraphImportantUpperBound)
                {
                    point.PlannedImportant += workItemStoryPoints;
                    point.DoneImportant += workItemDoneStoryPoints;
                }
                else
                {
                    point.PlannedMandatory += workItemStoryPoints;
                    point.DoneMandatory += workItemDoneStoryPoints;
                }
            }
            return point;
        }

        private BurndownQueryBuilder CreateQueryBuilder(IProject project, string teamId, bool ignoreTeamClassification, int iterationId, int areaId)
        {

            // The iteration and area ids are turned into node paths. When team classification is
            // ignored, the team iteration and area id lists are left empty.
            string effortField = configurationEngine.GetEffortField(project);
            string forcedIterationNodePath = workItemDao.GetNodePath(project.Id, iterationId);
            string forcedAreaNodePath = workItemDao.GetNodePath(project.Id, areaId);
            string cloakedState = project.AldaVioConfiguration.Features.CloakedState.Value;

            Microsoft.TeamFoundation.WorkItemTracking.Client.Project wiProject = projectDao.GetProject(project.Name);
            var teamIterationIds = ignoreTeamClassification ? Enumerable.Empty<int>() : teamConfigurationService.FindTeamIterationIds(wiProject, teamId);
            var teamAreaIds = ignoreTeamClassification
                ? Enumerable.Empty<int>()
                : teamConfigurationService.FindTeamAreaIds(wiProject, teamId, false);

            return new BurndownQueryBuilder(forcedIterationNodePath, forcedAreaNodePath, effortField, project.GetVisibleWorkItemTypes(), cloakedState, teamIterationIds, teamAreaIds);
        }

        private static double GetStoryPointsFromWorkItem(WorkItem workItem, FeatureField storyPointsField)
        {
            if (!storyPointsField.CanCalculateFor(workItem))
                return 0;
            return Convert.ToDouble(workItem.Fields[storyPointsField.ReferenceName].Value);
        }

        /// <summary>
        /// Unlike the statistics class, this reads the type and state from the WorkItem properties
        /// rather than from named fields.
        /// </summary>
        private static bool IsDone(WorkItem workItem, Column doneColumn)
        {
            var workItemType = new BacklogItemType { Name = workItem.Type.Name };
            return doneColumn.ColumnStates.GetWorkItemTypeStates(workItemType).States.Contains(workItem.State);
        }
    }
}
