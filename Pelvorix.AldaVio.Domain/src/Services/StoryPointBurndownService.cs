/*
 * Builds a story point burndown chart for a project's team. It loads the project and a per-day
 * snapshot of work items from the repositories, then sums each day's not-done story points into a
 * "burndown" series with one point per date in ascending order. Ideal and projected series are
 * then derived from that data. A day with no snapshot gets a null point. On the last day of a
 * range of several days, points of items that were present the day before but are missing on that
 * day are added back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Repositories;
using Pelvorix.AldaVio.Domain.Services.BurndownChart;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;

namespace Pelvorix.AldaVio.Domain.Services {
  public class StoryPointBurndownService : IStoryPointBurndownService{
    private readonly IBurndownRepository burndownRepository;
    private readonly IProjectRepository  projectRepository;
    public StoryPointBurndownService(IBurndownRepository burndownRepository, IProjectRepository projectRepository){
      this.burndownRepository = burndownRepository;
      this.projectRepository  = projectRepository;
    }
    /// <summary>
    /// The burndown series must be computed first, because both generators read it to build their
    /// own series.
    /// </summary>
    public CategorizedChartData GetStoryPointBurndownPoints(string projectName, string teamId, bool ignoreTeamClassification, int backlogId, int areaId){
      var project = projectRepository.GetProject(projectName, teamId);
      var workItemsPerDay = burndownRepository.GetBurndownData(project, teamId, ignoreTeamClassification, backlogId, areaId);
      var burndownData = CalculateRemainingPerDay(project, workItemsPerDay);
      AddSerie(new IdealBurndownSerieGenerator(), burndownData);
      AddSerie(new ProjectedBurndownSerieGenerator(0), burndownData);
      return burndownData;
    }
    /// <summary>
    /// A generated serie with no points is dropped instead of being added empty.
    /// </summary>
    private static void AddSerie(IChartSerieGenerator generator, CategorizedChartData burndown){
      var idealSerie = generator.GenerateSerie(burndown);
      if (idealSerie.Points.Any()) burndown.Series.Add(idealSerie);
    }
    private CategorizedChartData CalculateRemainingPerDay(Projects.IProject project, IDictionary<DateTime, WorkItemCollection> workItemsPerDay){
      // The last task board column counts as "done", so an item whose state is listed there for
      // its type contributes zero points.
      var doneColumn = project.AldaVioConfiguration.TaskBoard.Columns.Last();
      var storyPointsField = project.AldaVioConfiguration.Features.Statistics.StoryPointsField;
      var burndownData = new CategorizedChartData();
      var burndown = new Serie{ Id = "burndown" };
      burndownData.Series.Add(burndown);
      // Sorting keeps categories and points aligned index for index in ascending date order,
      // whatever order the dictionary returns.
      var days = workItemsPerDay.Keys.OrderBy(x => x).ToList();
      foreach (var date in days){
        var workItems = workItemsPerDay[date];
        burndownData.Categories.Add(date);
        // Only the final date of a range with two or more days gets the carry-over calculation;
        // every other date is a plain sum.
        var result = IsLastDayOfMultiDayIteration(days, date)
          ? CalculateStoryPointsForLastDay(days, workItemsPerDay, storyPointsField, doneColumn)
          : CalculateStoryPointsForDate(workItems, storyPointsField, doneColumn);
        burndown.Points.Add(new CategorizedChartPoint{ Value = result});
      }

      return burndownData;
    }
    private static bool IsLastDayOfMultiDayIteration(List<DateTime> dates, DateTime date){
      return (dates.Last() == date && dates.Count > 1);
    }

    /// <summary>
    /// Example: if the previous day holds items 1, 2 and 3 and the last day holds items 1 and 3,
    /// the result is the open points of 1 and 3 plus item 2's points as read from the previous
    /// day's snapshot.
    /// </summary>
    private static double? CalculateStoryPointsForLastDay(IList<DateTime> allDates, IDictionary<DateTime, WorkItemCollection> workItems, FeatureField storyPointsField, Column doneColumn){
      var lastIterationDay                  = allDates.Count;
      var workItemsOnLastDayOfLastIteration = workItems[allDates[lastIterationDay -1]];
      var workItemsOnLastDayOfPrevIteration = workItems[allDates[lastIterationDay - 2]];
      // Without both snapshots no comparison is possible, so the plain sum is returned, or null if
      // the last day itself is missing.
      if (workItemsOnLastDayOfLastIteration == null || workItemsOnLastDayOfPrevIteration == null)
        return CalculateStoryPointsForDate(workItemsOnLastDayOfLastIteration, storyPointsField, doneColumn);
      var oldIterationRunningItemIds = workItemsOnLastDayOfPrevIteration.Cast<WorkItem>().Select(x => x.Id).ToList();
      var newIterationRunningItemIds = workItemsOnLastDayOfLastIteration.Cast<WorkItem>().Select(x => x.Id).ToList();
      var ignoreIds                  = oldIterationRunningItemIds.Except(newIterationRunningItemIds);
      var storyPointsOnDate          = CalculateStoryPointsForDate(workItemsOnLastDayOfLastIteration, storyPointsField, doneColumn);
      var allWorkItemsOnPrevIteration = workItemsOnLastDayOfPrevIteration.Cast<WorkItem>().ToList();
      foreach (var missingId in ignoreIds){
        var workItem = allWorkItemsOnPrevIteration.First(x => x.Id == missingId);
        // Carried-over items are not checked against the done column; only CanCalculateFor filters
        // them.
        if (!storyPointsField.CanCalculateFor(workItem)) continue;
        storyPointsOnDate += Convert.ToDouble(workItem.Fields[storyPointsField.ReferenceName].Value);
      }

      return storyPointsOnDate;
    }
    private static double? CalculateStoryPointsForDate(WorkItemCollection workItems, FeatureField storyPointsField, Column doneColumn){
      // A missing snapshot yields null, shown as a gap rather than as zero remaining.
      if (workItems == null) return null;
      return workItems.Cast<WorkItem>().Sum(x => GetStoryPointsFromWorkItem(x, storyPointsField, doneColumn));
    }
    private static double GetStoryPointsFromWorkItem(WorkItem workItem, FeatureField storyPointsField, Column doneColumn){
      if (!storyPointsField.CanCalculateFor(workItem)) return 0;
      if(IsDone(workItem, doneColumn)) return 0;
      return Convert.ToDouble(workItem.Fields[storyPointsField.ReferenceName].Value);
    }
    private static bool IsDone(WorkItem workItem, Column doneColumn){
      var workItemType = workItem.Fields[CoreField.WorkItemType].Value.ToString();
      var state        = workItem.Fields[CoreField.State].Value.ToString();
      var artifactType = new Projects.BacklogItemType { Name = workItemType };
      // States are looked up per work item type, so the same state name can mean done for one type
      // and not for another.
      return doneColumn.ColumnStates.GetWorkItemTypeStates(artifactType).States.Contains(state);
    }
  }
}
