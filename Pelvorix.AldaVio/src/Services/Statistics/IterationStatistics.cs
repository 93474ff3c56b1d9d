/*
 * Collects statistics for the work items of an iteration. Only items whose type is in the
 * project's visible list count. Each counted item is classed as done or not done, using the states
 * the task board's done column lists for its type, and is tallied per type. Estimate, remaining
 * work and story points are summed from the configured statistic fields. With no visible types,
 * every count and sum stays zero and BacklogItemCount stays empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Projects;
using Pelvorix.AldaVio.Services.Configuration.FeaturesItems;

namespace Pelvorix.AldaVio.Services.Statistics
{
  public class IterationStatistics : IIterationStatistics
  {
    // Total number of workitems
    public int TotalNbWorkItems { get; set; }
    // Number of workitems that are done
    public int NbDone { get; set; } // Done
    /// <summary>
    /// Counts items whose state is not among the done column's states for their type.
    /// </summary>
    public int NbNotDone { get; set; } // not Done

    /// <summary>
    /// Not computed here; StatisticsService sets it for the current iteration only.
    /// </summary>
    public bool HasItemsToCommit { get; set; }

    // Type could be any backlog item type
    public double TotalEstimate { get; set; }

    // Sum of Remaining Work
    public double TotalRemaining { get; set; }

    // Sum of Story Points
    public double StoryPoints { get; set; }

    // Dictionary key: backloglist type name, value: count of backloglist items
    public Dictionary<string, int> BacklogItemCount { get; set; }

    /// <summary>
    /// Whole-number percentages of not-done and done items, computed in the constructor.
    /// </summary>
    public double PercentageOpen { get; set; }
    public double PercentageClose { get; set; }

    public IterationStatistics(IEnumerable<WorkItem> workItems, IProject project, int iterationId)
    {
      var defaultDoneColumn = project.TemplateConfiguration.TaskBoard.Columns.DoneColumn;
      var statisticFields = project.TemplateConfiguration.Features.Statistics;

      var originalEstimateField = statisticFields.OriginalEstimateField.ReferenceName;
      var workRemainingField = statisticFields.WorkRemainingField.ReferenceName;
      var storyPointsField = statisticFields.StoryPointsField.ReferenceName;

      var visibleWorkItemTypes = project.GetVisibleWorkItemTypes();
      // Seeding every visible type with 0 lists types that have no items. It also ensures the
      // increment in UpdateCount finds its key, since only visible types get through the filter.
      BacklogItemCount = new Dictionary<string, int>();
      if (visibleWorkItemTypes.Count > 0)
      {
        foreach (var type in visibleWorkItemTypes)
        {
          BacklogItemCount[type] = 0;
        }

        foreach (var workItem in workItems.Where(wi => visibleWorkItemTypes.Contains(wi.Type.Name)))
        {
          UpdateCount(iterationId, defaultDoneColumn, workItem);
          UpdateStatistics(statisticFields, originalEstimateField, workRemainingField, storyPointsField, workItem);
        }

        TotalNbWorkItems = NbDone + NbNotDone;
        // The integer division happens before the result is stored as a double. With 1 not done
        // out of 3, this gives 33 and 66, which add up to 99.
        PercentageOpen = (TotalNbWorkItems == 0) ? 0 : (NbNotDone * 100) / TotalNbWorkItems;
        PercentageClose = (TotalNbWorkItems == 0) ? 0 : (NbDone * 100) / TotalNbWorkItems;
      }
    }

    private void UpdateStatistics(StatisticFields statisticFields, string originalEstimateField, string workRemainingField, string storyPointsField, WorkItem workItem)
    {
      //Calculate the estimation based on the field configured for the statistics.
      if (statisticFields.OriginalEstimateField.CanCalculateFor(workItem))
      {
        TotalEstimate += Convert.ToDouble(workItem.Fields[originalEstimateField].Value ?? 0);
      }
      if (statisticFields.WorkRemainingField.CanCalculateFor(workItem))
      {
        TotalRemaining += Convert.ToDouble(workItem.Fields[workRemainingField].Value ?? 0);
      }
      if (statisticFields.StoryPointsField.CanCalculateFor(workItem))
      {
        StoryPoints += Convert.ToDouble(workItem.Fields[storyPointsField].Value ?? 0);
      }
    }

    private void UpdateCount(int iterationId, Services.Configuration.ColumnsItems.Column doneColumn, WorkItem workItem)
    {
      if (IsDone(workItem, doneColumn))
      {
        NbDone++;
      }
      else
      {
        NbNotDone++;
      }
      this.BacklogItemCount[workItem.Type.Name]++;
    }

    private static bool IsDone(WorkItem workItem, Services.Configuration.ColumnsItems.Column doneColumn)
    {
      // The type and state are read from the item's fields as strings.
      var itemType = workItem.Fields["System.WorkItemType"].Value.ToString();
      var itemState = workItem.Fields["System.State"].Value.ToString();
      var backlogListType = new BacklogItemType { Name = itemType };

      // An item is done when its state is one of the done column's states for its work item type.
      return doneColumn.ColumnStates.GetWorkItemTypeStates(backlogListType).States.Contains(itemState);
    }
  }
}
