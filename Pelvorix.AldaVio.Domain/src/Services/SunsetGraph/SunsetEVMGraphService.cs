/*
 * Computes a release-level earned-value summary for one parent iteration. BuildGraphData loads the
 * project, the parent iteration and its dated leaf sprints. It then builds one work-item query
 * covering those sprints plus the parent, and sums actual budget, total story points and done
 * story points. From these sums it derives planned value, earned value and the cost and schedule
 * indices. The private helpers are pure functions of their arguments, and the service keeps no
 * state between calls beyond its injected collaborators.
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
    public class SunsetEVMGraphService : ISunsetEVMGraphService
    {
        /// <summary>
        /// Collaborators injected once and only read afterwards; each BuildGraphData call fetches
        /// fresh data through them.
        /// </summary>
        private readonly IApplicationContext applicationContext;
        private readonly IBacklogRepository backlogRepository;
        private readonly IConfigurationEngine configurationEngine;
        private readonly IWorkItemDao workItemDao;
        private readonly IProjectDao projectDao;
        private readonly ITeamConfigurationService teamConfigurationService;
        private readonly IProjectRepository projectRepository;

        public SunsetEVMGraphService(
            IApplicationContext applicationContext,
            IBacklogRepository backlogRepository,
            IConfigurationEngine configurationEngine,
            IWorkItemDao workItemDao,
            IProjectDao projectDao,
            ITeamConfigurationService teamConfigurationService,
            IProjectRepository projectRepository
            )
        {
            this.applicationContext = applicationContext;
            this.backlogRepository = backlogRepository;
            this.configurationEngine = configurationEngine;
            this.workItemDao = workItemDao;
            this.projectDao = projectDao;
            this.teamConfigurationService = teamConfigurationService;
            this.projectRepository = projectRepository;
        }

        /// <summary>
        /// Release-wide earned-value figures for the parent iteration, taken across its leaf
        /// sprints that have end dates.
        /// </summary>
        public SunsetEVMGraphModel BuildGraphData(string projectName, string teamId, bool ignoreTeamClassification, int iterationId)
        {
            var project = projectRepository.GetProject(projectName, teamId);
            // Read for its Details, whose PlannedBudget becomes the release budget for both
            // planned and earned value.
            var parentIteration = backlogRepository.GetBacklog(project, teamId, ignoreTeamClassification, iterationId, true);
            // No ordering is applied because only totals are computed here. An empty list does not
            // throw: the loop is skipped, every sum stays 0, and all four derived figures come out
            // 0.
            var leafIterations = backlogRepository.GetLeafBacklogsWithDetailsUnder(project, teamId, ignoreTeamClassification, iterationId)
                                .Where(b => b.EndDate.HasValue)
                                .ToList();
            // The parent iteration itself is included alongside its leaves, so the query also
            // picks up items assigned directly to it.
            var includedIterations = leafIterations.Select(x => x.Id).Concat(new[] { iterationId });

            // Planned budget of the parent iteration. It scales both planned and earned value.
            var totalBudget = parentIteration.Details.PlannedBudget;
            // Built once before the loop from the included iteration ids, so it has to come after
            // includedIterations is formed.
            var queryBuilder = CreateQueryBuilder(project, teamId, ignoreTeamClassification, iterationId, includedIterations);
            // The last task board column is treated as done; Last() throws if the board has no
            // columns.
            var doneColumn = project.AldaVioConfiguration.TaskBoard.Columns.Last();
            var storyPointsField = project.AldaVioConfiguration.Features.Statistics.StoryPointsField;
            // A sprint counts as completed once its end date is now or earlier.
            var completedSprints = GetCompletedSprints(leafIterations);
            // Counts only dated leaves, so it matches the population that completedSprints was
            // counted from.
            var totalSprints = leafIterations.Count;
            var store = applicationContext.WorkItemStore;

            var totalPointsSum = 0d;
            var budgetSum = 0d;
            var totalDonePointsSum = 0d;
            // Each pass adds the current sprint's actual budget from its already loaded Details,
            // so the repository is not called again here.
            foreach (var backlog in leafIterations)
            {
                // Runs the shared query again on every pass rather than reusing an earlier result.
                var workItems = QueryWorkItems(queryBuilder, store);
                // Sums the actual budget of every leaf sprint, including sprints that have not
                // ended yet.
                budgetSum += backlog.Details.ActualBudget;
                totalPointsSum += GetTotalPointsFor(workItems, storyPointsField);
                totalDonePointsSum += GetDonePointsFor(workItems, doneColumn, storyPointsField);
            }

            // Uses elapsed sprints against the release budget; for example, 2 of 4 completed with
            // a 8000 budget gives 4000.
            var plannedValue = CalculatePlannedValue(totalBudget, completedSprints, totalSprints);
            // Scales the release budget by the done share of points, independently of how much has
            // actually been spent.
            var earnedValue = CalculateEarnedValue(totalBudget, totalDonePointsSum, totalPointsSum);

            return new SunsetEVMGraphModel
            {
                BudgetUsed = budgetSum,
                TotalBudget = totalBudget,
                PlannedValue = plannedValue,
                EarnedValue = earnedValue,
                CostPerformanceIndex = CalculateCostPerformanceIndex(earnedValue, budgetSum),
                SchedulePerformanceIndex = CalculateSchedulePerformanceIndex(earnedValue, plannedValue)
            };
        }

        /// <summary>
        /// Zero planned value gives 0. For example, EV 2500 against PV 5000 gives 50.
        /// </summary>
        private static double CalculateSchedulePerformanceIndex(double earnedValue, double plannedValue) => plannedValue == 0 ? 0 : RoundPercentage(earnedValue / plannedValue * 100);
        /// <summary>
        /// Zero budget used gives 0. For example, EV 2500 against 3000 spent gives 83.
        /// </summary>
        private static double CalculateCostPerformanceIndex(double earnedValue, double budgetUsed) => budgetUsed == 0 ? 0 : RoundPercentage(earnedValue / budgetUsed * 100);
        /// <summary>
        /// For example, a 10000 budget with 3 of 6 sprints completed gives 5000.
        /// </summary>
        private static double CalculatePlannedValue(double totalBudget, double completedSprints, double totalSprints) => totalSprints == 0 ? 0 : RoundAmount(totalBudget * (completedSprints / totalSprints));
        /// <summary>
        /// Undated sprints were filtered out by the caller, so the nullable comparison always has a
        /// value to compare here.
        /// </summary>
        private static int GetCompletedSprints(IEnumerable<Backlog> leafIterations) => leafIterations.Count(x => x.EndDate <= DateTime.Now);
        /// <summary>
        /// For example, a 10000 budget with 30 of 120 points done gives 2500.
        /// </summary>
        private static double CalculateEarnedValue(int totalBudget, double completedPoints, double totalPoints) => totalPoints == 0 ? 0 : RoundAmount(totalBudget * (completedPoints / totalPoints));
        /// <summary>
        /// Two decimals, using Math.Round's default midpoint-to-even rule; for example, 3333.333
        /// becomes 3333.33.
        /// </summary>
        private static double RoundAmount(double amount) => Math.Round(amount, 2);
        /// <summary>
        /// Whole numbers with midpoint-to-even rounding, so 82.5 becomes 82 and 83.5 becomes 84.
        /// </summary>
        private static double RoundPercentage(double percentage) => Math.Round(percentage, 0);
        /// <summary>
        /// Counts every eligible item regardless of state, which gives the denominator for earned
        /// value.
        /// </summary>
        private static double GetTotalPointsFor(WorkItemCollection workItems, FeatureField storyPointsField) => workItems.Cast<WorkItem>().Sum(wi => GetStoryPointsFromWorkItem(wi, storyPointsField));
        /// <summary>
        /// Counts only items in a done state, which gives the numerator for earned value.
        /// </summary>
        private static double GetDonePointsFor(WorkItemCollection workItems, Column doneColumn, FeatureField storyPointsField) => workItems.Cast<WorkItem>().Sum(wi => GetStoryDonePointsFromWorkItem(wi, storyPointsField, doneColumn));

        /// <summary>
        /// Items the points field cannot be calculated for contribute 0.
        /// </summary>
        private static double GetStoryPointsFromWorkItem(WorkItem workItem, FeatureField storyPointsField)
        {
            // Checked first so that items without an applicable points field are never read.
            if (!storyPointsField.CanCalculateFor(workItem))
                return 0;

            return Convert.ToDouble(workItem.Fields[storyPointsField.ReferenceName].Value);
        }

        /// <summary>
        /// With a null doneColumn all eligible points count as done.
        /// </summary>
        private static double GetStoryDonePointsFromWorkItem(WorkItem workItem, FeatureField storyPointsField, Column doneColumn)
        {
            // The done check comes before any point lookup, so items that are not done add 0.
            if (doneColumn != null && !IsDone(workItem, doneColumn))
                return 0;

            // Delegates so that the CanCalculateFor guard applies to done points as well.
            return GetStoryPointsFromWorkItem(workItem, storyPointsField);
        }

        /// <summary>
        /// True when the item's current state appears among the states the done column maps for the
        /// item's type.
        /// </summary>
        private static bool IsDone(WorkItem workItem, Column doneColumn)
        {
            var type = workItem.Fields[CoreField.WorkItemType].Value.ToString();
            var state = workItem.Fields[CoreField.State].Value.ToString();

            // Only Name is set, as the lookup key for the column's per-type state mapping.
            var backlogItemType = new BacklogItemType { Name = type };
            return doneColumn.ColumnStates.GetWorkItemTypeStates(backlogItemType).States.Contains(state);
        }

        /// <summary>
        /// Unlike a team-iteration filter, the iteration filter here is the explicit set of leaf
        /// ids plus the parent.
        /// </summary>
        private BurndownQueryBuilder CreateQueryBuilder(IProject project, string teamId, bool ignoreTeamClassification, int iterationId, IEnumerable<int> includedIterations)
        {
            var effortField = configurationEngine.GetEffortField(project);
            var nodePath = workItemDao.GetNodePath(project.Id, iterationId);
            var areaPath = workItemDao.GetNodePath(project.Id, project.Id);
            var cloakedState = project.AldaVioConfiguration.Features.CloakedState.Value;
            var visibleWorkItemTypes = project.GetVisibleWorkItemTypes();
            var teamProject = projectDao.GetProject(project.Name);
            // Ignoring team classification leaves the area filter empty.
            var teamAreaIds = ignoreTeamClassification ? Enumerable.Empty<int>() : teamConfigurationService.FindTeamAreaIds(teamProject, teamId, false);

            return new BurndownQueryBuilder(nodePath, areaPath, effortField, visibleWorkItemTypes, cloakedState, includedIterations, teamAreaIds, null, null, null);
        }

        /// <summary>
        /// Creates and runs a new query on each call, so results reflect the store at that moment.
        /// </summary>
        private static WorkItemCollection QueryWorkItems(BurndownQueryBuilder queryBuilder, WorkItemStore store) => queryBuilder.CreateQuery(store).RunQuery();
    }
}
