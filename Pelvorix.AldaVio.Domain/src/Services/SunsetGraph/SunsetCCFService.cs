/*
 * Builds sunset chart points for one iteration, one for each leaf backlog under it that has an end
 * date, in end-date order. BuildPointList builds a single burndown query from the project and team
 * settings. For each backlog it runs that query again and turns story points and budgets into
 * rounded percentages. Budget is cumulative: each backlog's actual budget is added to a running
 * sum, which is compared with the iteration's planned budget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Microsoft.TeamFoundation.WorkItemTracking.Client;

using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Daos.Wiql;
using Pelvorix.AldaVio.Domain.Exceptions;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Domain.Services.Team;

namespace Pelvorix.AldaVio.Domain.Services.SunsetGraph
{
    public class SunsetCCFService : ISunsetCCFService
    {
        private readonly IApplicationContext applicationContext;
        private readonly IBacklogRepository backlogRepository;
        private readonly IConfigurationEngine configurationEngine;
        private readonly IWorkItemDao workItemDao;
        private readonly IIterationDetailsRepository iterationDetailsRepository;
        private readonly IProjectDao projectDao;
        private readonly ITeamConfigurationService teamConfigurationService;
        private readonly IProjectRepository projectRepository;

        public SunsetCCFService(
            IApplicationContext applicationContext,
            IBacklogRepository backlogRepository,
            IConfigurationEngine configurationEngine,
            IWorkItemDao workItemDao,
            IIterationDetailsRepository iterationDetailsRepository,
            IProjectDao projectDao,
            ITeamConfigurationService teamConfigurationService,
            IProjectRepository projectRepository
            )
        {
            this.applicationContext = applicationContext;
            this.backlogRepository = backlogRepository;
            this.configurationEngine = configurationEngine;
            this.workItemDao = workItemDao;
            this.iterationDetailsRepository = iterationDetailsRepository;
            this.projectDao = projectDao;
            this.teamConfigurationService = teamConfigurationService;
            this.projectRepository = projectRepository;
        }

        /// <summary>
        /// Either returns at least one point or throws AldaVioException. It throws when no dated
        /// backlog exists, or when the summed actual budget of all backlogs is zero.
        /// </summary>
        public IList<SunsetCCFPoint> BuildPointList(
            string projectName,
            string teamId,
            bool ignoreTeamClassification,
            int iterationId
        )
        {
            var project = projectRepository.GetProject(projectName, teamId);
            // Backlogs without an end date are dropped before ordering, so every later EndDate
            // comparison works on a real value and the sprint percentages count only dated
            // backlogs.
            var leafIterations = backlogRepository.GetLeafBacklogsUnder(project, teamId, ignoreTeamClassification, iterationId)
                                .Where(b => b.EndDate.HasValue)
                                .OrderBy(b => b.EndDate)
                                .ToList();
            if (!leafIterations.Any())
                throw new AldaVioException(Resources.SunsetCCFGenericError);

            // The last task board column counts as done; its states decide which work items add to
            // completed points.
            var doneColumn = project.AldaVioConfiguration.TaskBoard.Columns.Last();
            var storyPointsField = project.AldaVioConfiguration.Features.Statistics.StoryPointsField;
            // The parent iteration's planned budget is the denominator of every consumed-budget
            // percentage.
            var totalBudget = iterationDetailsRepository.LoadIterationDetails(iterationId).PlannedBudget;

            List<SunsetCCFPoint> points = new List<SunsetCCFPoint>();
            int currentIteration = 1;
            var queryBuilder = CreateQueryBuilder(project, teamId, ignoreTeamClassification, iterationId);
            double previousBacklogBudgetSum = 0;
            foreach (var backlog in leafIterations)
            {
                // The query takes nothing from the backlog, so each pass reads the same work item
                // set; the end-date checks decide which points get zeros.
                var workItems = QueryWorkItems(queryBuilder, applicationContext.WorkItemStore);
                // The sum includes this backlog's own actual budget, so with a planned budget of
                // 60 and actual budgets of 10 then 20, the points show 17 and 50 percent.
                previousBacklogBudgetSum += iterationDetailsRepository.LoadIterationDetails(backlog.Id).ActualBudget;

                // The sprint percentage is the one-based position over the backlog count: the
                // third of four backlogs gives 75.
                points.Add(new SunsetCCFPoint
                {
                    IterationName = backlog.Name,
                    CompletedSprintsPercentage = GetCompletedSprintPercentage(currentIteration, leafIterations.Count),
                    BacklogCompletedPercentage = GetCompletedPointsPercentage(GetTotalPoints(workItems, storyPointsField, backlog), GetBacklogCompletedPoints(workItems, doneColumn, storyPointsField, backlog)),
                    ConsumedBudgetPercentage = GetBudgetPercentage(previousBacklogBudgetSum, totalBudget, backlog)
                });
                currentIteration++;
            }
            // This check runs only after the loop, so a zero total throws away every point already
            // built.
            if (previousBacklogBudgetSum == 0)
                throw new AldaVioException(Resources.SunsetCCFHasNoBudget);
            return points;
        }

        /// <summary>
        /// Sums story points of every work item the field can be calculated for, with no done
        /// filter. Returns 0 while the backlog's end date is now or later.
        /// </summary>
        private static double GetTotalPoints(WorkItemCollection workItems, FeatureField storyPointsField, Backlog backlog) => backlog.EndDate >= DateTime.Now ? 0 : workItems.Cast<WorkItem>().Sum(wi => GetStoryPointsFromWorkItem(wi, storyPointsField, null));

        /// <summary>
        /// A zero total gives 0 instead of a division by zero; 8 done of 20 gives 40.
        /// </summary>
        private static double GetCompletedPointsPercentage(double totalPoints, double completedPoints) => totalPoints == 0 ? 0 : RoundPercentage(completedPoints / totalPoints * 100);

        /// <summary>
        /// Returns 0 for a backlog not yet ended, a zero running sum or a zero planned budget;
        /// otherwise the running sum as a rounded percentage of the plan.
        /// </summary>
        private static double GetBudgetPercentage(double previousBacklogBudgetSum, double totalBudget, Backlog backlog) => backlog.EndDate >= DateTime.Now ? 0 : previousBacklogBudgetSum == 0 ? 0 : totalBudget == 0 ? 0 : RoundPercentage(previousBacklogBudgetSum / totalBudget * 100);
        private static double GetCompletedSprintPercentage(double backlogPosition, double count) => RoundPercentage(backlogPosition / count * 100);
        /// <summary>
        /// Math.Round's default rounds midpoints to the even neighbour, so 12.5 becomes 12.
        /// </summary>
        private static double RoundPercentage(double percentage) => Math.Round(percentage, 0);
        /// <summary>
        /// Like the total, but passing the done column means only work items in a done state count.
        /// </summary>
        private static double GetBacklogCompletedPoints(WorkItemCollection workItems, Column doneColumn, FeatureField storyPointsField, Backlog backlog) => backlog.EndDate >= DateTime.Now ? 0 : workItems.Cast<WorkItem>().Sum(wi => GetStoryPointsFromWorkItem(wi, storyPointsField, doneColumn));
        /// <summary>
        /// A null done column means no state filter. Work items the field cannot be calculated for
        /// add 0.
        /// </summary>
        private static double GetStoryPointsFromWorkItem(WorkItem workItem, FeatureField storyPointsField, Column doneColumn)
        {
            if (!storyPointsField.CanCalculateFor(workItem))
                return 0;
            if (doneColumn != null && !IsDone(workItem, doneColumn))
                return 0;
            return Convert.ToDouble(workItem.Fields[storyPointsField.ReferenceName].Value);
        }

        /// <summary>
        /// Builds a BacklogItemType from the type name alone to look up that type's states in the
        /// done column.
        /// </summary>
        private static bool IsDone(WorkItem workItem, Column doneColumn)
        {
            var type = workItem.Fields[CoreField.WorkItemType].Value.ToString();
            var state = workItem.Fields[CoreField.State].Value.ToString();

            var backlogItemType = new BacklogItemType { Name = type };
            return doneColumn.ColumnStates.GetWorkItemTypeStates(backlogItemType).States.Contains(state);
        }

        /// <summary>
        /// When team classification is ignored, the team iteration and area id lists are empty.
        /// Otherwise they come from the team configuration.
        /// </summary>
        private BurndownQueryBuilder CreateQueryBuilder(IProject project, string teamId, bool ignoreTeamClassification, int iterationId)
        {
            var effortField = configurationEngine.GetEffortField(project);
            var nodePath = workItemDao.GetNodePath(project.Id, iterationId);
            var areaPath = workItemDao.GetNodePath(project.Id, project.Id);
            var cloakedState = project.AldaVioConfiguration.Features.CloakedState.Value;
            var visibleWorkItemTypes = project.GetVisibleWorkItemTypes();
            var teamProject = projectDao.GetProject(project.Name);
            var backlogIterationIds = ignoreTeamClassification ? Enumerable.Empty<int>() : teamConfigurationService.FindTeamIterationIds(teamProject, teamId);
            var teamAreaIds = ignoreTeamClassification ? Enumerable.Empty<int>() : teamConfigurationService.FindTeamAreaIds(teamProject, teamId, false);

            return new BurndownQueryBuilder(nodePath, areaPath, effortField, visibleWorkItemTypes, cloakedState, backlogIterationIds, teamAreaIds, null, null, null);
        }

        private static WorkItemCollection QueryWorkItems(BurndownQueryBuilder queryBuilder, WorkItemStore store) => queryBuilder.CreateQuery(store).RunQuery();
    }
}
