/*
 * Turns a list of iteration ids into a velocity chart. Each id is resolved to a backlog, and those
 * with both dates are ordered by end date. For each one, a query built by
 * VelocityChartQueryBuilder collects work items, and their story points are summed. Each iteration
 * adds one category and one velocity point, whose detail is its node path. Past iterations also
 * feed an average series. The project's last task board column is treated as the done column, and
 * only items in its states add points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Daos.Wiql;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.Team;
using Pelvorix.AldaVio.Domain.Services.BurndownChart;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Domain.Services{
  /// <summary>
  /// Builds completed story points per iteration, plus an average line over past iterations only.
  /// </summary>
  public class VelocityChartService : IVelocityChartService{
    private readonly IApplicationContext applicationContext;
    private readonly IBacklogRepository  backlogRepository;
    private readonly IWorkItemDao        workItemDao;
    private readonly ITeamConfigurationService teamConfigurationService;
    private readonly IProjectDao             projectDao;
    private readonly IProjectRepository      projectRepository;
    public VelocityChartService(IApplicationContext applicationContext, IBacklogRepository backlogRepository, IWorkItemDao workItemDao, ITeamConfigurationService teamConfigurationService, IProjectDao projectDao, IProjectRepository projectRepository){
      this.applicationContext = applicationContext;
      this.backlogRepository  = backlogRepository;
      this.workItemDao        = workItemDao;
      this.teamConfigurationService = teamConfigurationService;
      this.projectDao = projectDao;
      this.projectRepository  = projectRepository;
    }
    /// <summary>
    /// Iteration ids that resolve to no backlog are skipped. Categories therefore follow the
    /// remaining dated backlogs in end-date order, not the order of the input list.
    /// </summary>
    public CategorizedChartData GetChartData(string project, string team, bool ignoreTeamClassification, List<int> iterations, int areaId) {
      var projectContext    = projectRepository.GetProject(project, team);
      var selectedBacklogs  = GetSelectedBacklogs(projectContext, team, ignoreTeamClassification, iterations);
      // Iterations without both dates are dropped, since ordering and past/current checks rely on
      // them.
      var backlogList       = selectedBacklogs.Where(b => b.StartDate.HasValue && b.EndDate.HasValue).ToList();
      var effortField       = projectContext.AldaVioConfiguration.Features.Statistics.StoryPointsField;
      // Last() throws if the task board has no columns, so the configuration must define at least
      // one.
      var doneColumn        = projectContext.AldaVioConfiguration.TaskBoard.Columns.Last();
      var storeContext      = applicationContext.WorkItemStore;
      var chartData         = new CategorizedChartData();
      var pastIterationData = new List<Double>();
      var velocityData      = new Serie { Id = "velocity" };
      // OrderBy is stable, so iterations with the same end date keep the order in which they were
      // selected.
      foreach (var backlog in backlogList.OrderBy(b => b.EndDate)){
        var effort = GetCompletedEffort(projectContext, team, ignoreTeamClassification, storeContext, backlog, areaId, effortField, doneColumn);
        // Current iterations are plotted but left out of the average, so partial work does not
        // lower it.
        if (backlog.IsPast()){
          pastIterationData.Add(effort);
        }
        // The detail is looked up through the DAO once per iteration, in addition to the lookup
        // made while building that iteration's query.
        velocityData.Points.Add(new CategorizedChartPoint{
          Detail = workItemDao.GetNodePath(projectContext.Id, backlog.Id),
          Value = effort
        });
        chartData.Categories.Add(backlog.Name);
      }

      chartData.Series.Add(velocityData);
      // With no past iterations, no average series is added, and the chart holds only the velocity
      // series.
      if (pastIterationData.Any()){
        var averageSerie = new Serie{ Id = "average" };
        // The average is repeated once per past iteration. For past efforts 10, 20 and 30, that is
        // three points of 20.
        var averageVelocity = pastIterationData.Average(p => p);
        // The average series has one point per past iteration, not one per category. When current
        // or future iterations are present, it is therefore shorter than the velocity series.
        for (var i = 0; i < pastIterationData.Count; i++){
          averageSerie.Points.Add(new CategorizedChartPoint{ Value = averageVelocity });
        }
        chartData.Series.Add(averageSerie);
      }
      return chartData;
    }
    private static void AddSerie(IChartSerieGenerator generator, CategorizedChartData burndown){
      var idealSerie = generator.GenerateSerie(burndown);
      if (idealSerie.Points.Any()) burndown.Series.Add(idealSerie);
    }
    /// <summary>
    /// The selection is lazy, so repository calls run only when the result is enumerated. In
    /// GetChartData that happens once, through ToList.
    /// </summary>
    private IEnumerable<Backlog> GetSelectedBacklogs(Projects.IProject project, string team, bool ignoreTeamClassification, IEnumerable<int> iterations){
     return iterations.Select(i => backlogRepository.GetBacklog(project, team, ignoreTeamClassification, i)).Where(b => b != null);
    }
    /// <summary>
    /// Past and current iterations run one query each, and the points of items in a done-column
    /// state are summed. A future iteration still gets a plotted point of 0.
    /// </summary>
    private double GetCompletedEffort(Projects.IProject project, string teamId, bool ignoreTeamClassification, WorkItemStore store, Backlog backlog, int areaId, FeatureField effortField, Column doneColumn){
      // Future iterations report 0 without running a query.
      if (!backlog.IsPastOrCurrent()) return 0;
      var queryBuilder = CreateQueryBuilder(project, teamId, ignoreTeamClassification, backlog.Id, areaId);
      var workItems    = QueryWorkItems(queryBuilder, store);
      // A null collection from the query counts as zero completed points, unlike the burndown,
      // which shows null days as gaps.
      if (workItems == null) return 0;
      return workItems.Cast<WorkItem>().Sum(wi => GetStoryPointsFromWorkItem(wi, effortField, doneColumn));
    }
    /// <summary>
    /// The filter combines the iteration and area node paths, the work remaining field, the visible
    /// work item types and the configured cloaked state. Unless team classification is ignored, it
    /// also includes the team's iteration and area ids, which are looked up through the database
    /// project found by name.
    /// </summary>
    private VelocityChartQueryBuilder CreateQueryBuilder(Projects.IProject project, string teamId, bool ignoreTeamClassification, int iterationId, int areaId){
      var workRemainingFieldRefName = project.AldaVioConfiguration.Features.Statistics.WorkRemainingField.ReferenceName;
      var iterationNodePath         = workItemDao.GetNodePath(project.Id, iterationId);
      var areaNodePath              = workItemDao.GetNodePath(project.Id,areaId);
      var cloakedState              = project.AldaVioConfiguration.Features.CloakedState.Value;
      var dbProject                 = projectDao.GetProject(project.Name);
      // When team classification is ignored, empty team iteration and area lists are passed to the
      // query builder.
      var teamIterations            = ignoreTeamClassification ? Enumerable.Empty<int>() : teamConfigurationService.FindTeamIterationIds(dbProject, teamId);
      var teamAreas                 = ignoreTeamClassification ? Enumerable.Empty<int>() : teamConfigurationService.FindTeamAreaIds(dbProject, teamId, false);
      return new VelocityChartQueryBuilder(iterationNodePath, areaNodePath, workRemainingFieldRefName, project.GetVisibleWorkItemTypes(), cloakedState, teamIterations, teamAreas);
    }
    /// <summary>
    /// The query is built against the store passed in from the application context and runs once
    /// for each past or current iteration.
    /// </summary>
    private static WorkItemCollection QueryWorkItems(VelocityChartQueryBuilder queryBuilder, WorkItemStore store){
      var query = queryBuilder.CreateQuery(store);
      return query.RunQuery();
    }
    private static double GetStoryPointsFromWorkItem(WorkItem workItem, FeatureField storyPointsField, Column doneColumn){
      // Only items in a done-column state count here, the opposite of the burndown, which counts
      // items not done.
      return (storyPointsField.CanCalculateFor(workItem) && IsDone(workItem, doneColumn)) ? Convert.ToDouble(workItem.Fields[storyPointsField.ReferenceName].Value) : 0;
    }
    /// <summary>
    /// The item's type name is wrapped in a BacklogItemType only to look up that type's states in
    /// the done column. Both the type and state fields must hold values, since each is converted
    /// with ToString.
    /// </summary>
    private static bool IsDone(WorkItem workItem, Column doneColumn){
      var workItemType = workItem.Fields[CoreField.WorkItemType].Value.ToString();
      var state        = workItem.Fields[CoreField.State].Value.ToString();
      var artifactType = new Projects.BacklogItemType { Name = workItemType };
      return doneColumn.ColumnStates.GetWorkItemTypeStates(artifactType).States.Contains(state);
    }
  }
}
