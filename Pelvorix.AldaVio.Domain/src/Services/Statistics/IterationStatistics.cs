/*
 * Aggregates counts, story points and hours for the work items of one iteration. The constructor
 * reads the configured field reference names and the done column from the project configuration.
 * It keeps only work items of the project's visible types, and for each one calls
 * UpdateWorkItemCount and then UpdateStatistics; both decide "done" through IsDone. Totals and
 * percentages are set after the loop. OriginalHourRemainingTotal comes from the burndown chart's
 * ideal series, and DoneHours is recomputed from the stored totals each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Projects;
using Pelvorix.AldaVio.Domain.Services.Configuration.ColumnsItems;
using Pelvorix.AldaVio.Domain.Services.Configuration.FeaturesItems;

namespace Pelvorix.AldaVio.Domain.Services.Statistics
{
    public class IterationStatistics : IIterationStatistics
    {
        public int TotalNbWorkItems { get; set; }
        public int NbDone { get; set; }
        public int NbNotDone { get; set; }
        public double StoryPoints { get; set; }
        public double DoneStoryPoints { get; set; }
        public double NotDoneStoryPoints { get; set; }
        public double HourRemainingTotal { get; set; }
        public double OriginalHourRemainingTotal { get; set; }
        /// <summary>
        /// Not stored: each read subtracts the current HourRemainingTotal from
        /// OriginalHourRemainingTotal.
        /// </summary>
        public double DoneHours
        {
            get
            {
                return CalculateBurnedHour();
            }
        }
        public Dictionary<string, int> BacklogItemCount { get; set; }
        public double EstimateTotal { get; set; }
        public double PercentageOpen { get; set; }
        public double PercentageClose { get; set; }

        public IterationStatistics(IEnumerable<WorkItem> workItems, CategorizedChartData hourBurndownPoints, IProject project)
        {
            Column doneColumn = project.AldaVioConfiguration.TaskBoard.Columns.DoneColumn;

            StatisticFields statisticFields = project.AldaVioConfiguration.Features.Statistics;
            string originalEstimateField = statisticFields.OriginalEstimateField.ReferenceName;
            string workRemainingField = statisticFields.WorkRemainingField.ReferenceName;
            string storyPointsField = statisticFields.StoryPointsField.ReferenceName;

            List<string> visibleWorkItemTypes = project.GetVisibleWorkItemTypes();

            // With no visible work item types nothing is counted, this dictionary stays empty, and
            // every count, total and percentage stays zero.
            BacklogItemCount = new Dictionary<string, int>();
            if (visibleWorkItemTypes.Count > 0)
            {
                // Every visible type is seeded with zero, so the increment in UpdateWorkItemCount
                // always finds its key, because the filter below admits only these types.
                foreach (string workItemType in visibleWorkItemTypes)
                    BacklogItemCount[workItemType] = 0;

                foreach (WorkItem workItem in workItems.Where(wi => visibleWorkItemTypes.Contains(wi.Type.Name)))
                {
                    UpdateWorkItemCount(workItem, doneColumn);
                    UpdateStatistics(statisticFields, originalEstimateField, workRemainingField, storyPointsField, workItem, doneColumn);
                }

                TotalNbWorkItems = NbDone + NbNotDone;
                // Integer division truncates before the result becomes a double. For example, 1
                // not done of 3 gives 100 / 3 = 33, and 2 done gives 66, so the two percentages
                // can sum to less than 100.
                PercentageOpen = TotalNbWorkItems == 0 ? 0 : (NbNotDone * 100) / TotalNbWorkItems;
                PercentageClose = TotalNbWorkItems == 0 ? 0 : (NbDone * 100) / TotalNbWorkItems;
            }

            // This is set after the loop and also when no types are visible, so DoneHours has a
            // baseline either way.
            OriginalHourRemainingTotal = CalculateOriginalRemainingTotal(hourBurndownPoints);
        }

        /// <summary>
        /// Returns 0 when no series has the Id "ideal", when that series has no points, or when its
        /// first point has a null value.
        /// </summary>
        private static double CalculateOriginalRemainingTotal(CategorizedChartData hourBurndownPoints)
        {
            var idealSerie = hourBurndownPoints.Series.FirstOrDefault(x => x.Id.Equals("ideal"));
            if (idealSerie == null)
                return 0;

            var idealSerieFirstPoint = idealSerie.Points.FirstOrDefault();
            if (idealSerieFirstPoint == null)
                return 0;

            return idealSerieFirstPoint.Value ?? 0;
        }

        private double CalculateBurnedHour()
        {
            // The result is negative if the remaining hours exceed the ideal series' starting
            // value.
            return OriginalHourRemainingTotal - HourRemainingTotal;
        }

        /// <summary>
        /// Each field contributes only when CanCalculateFor accepts the work item, and a null value
        /// counts as 0. Story points also go to either the done or the not-done total, so
        /// StoryPoints equals their sum.
        /// </summary>
        private void UpdateStatistics(StatisticFields statisticFields, string originalEstimateField, string workRemainingField, 
            string storyPointsField, WorkItem workItem, Column doneColumn)
        {
            if (statisticFields.OriginalEstimateField.CanCalculateFor(workItem))
                EstimateTotal += Convert.ToDouble(workItem.Fields[originalEstimateField].Value ?? 0);

            if (statisticFields.WorkRemainingField.CanCalculateFor(workItem))
                HourRemainingTotal += Convert.ToDouble(workItem.Fields[workRemainingField].Value ?? 0);

            if (statisticFields.StoryPointsField.CanCalculateFor(workItem))
            {
                var workItemStoryPoints = Convert.ToDouble(workItem.Fields[storyPointsField].Value ?? 0);
                StoryPoints += workItemStoryPoints;
                if (IsDone(workItem, doneColumn))
                    DoneStoryPoints += workItemStoryPoints;
                else
                    NotDoneStoryPoints += workItemStoryPoints;
            }
        }

        private void UpdateWorkItemCount(WorkItem workItem, Column doneColumn)
        {
            if (IsDone(workItem, doneColumn))
                NbDone++;
            else
                NbNotDone++;
            BacklogItemCount[workItem.Type.Name]++;
        }

        /// <summary>
        /// Reads the type and state through the System.WorkItemType and System.State fields. An
        /// item is done only if its state is among the states that the done column lists for its
        /// type.
        /// </summary>
        private static bool IsDone(WorkItem workItem, Column doneColumn)
        {
            var type = workItem.Fields["System.WorkItemType"].Value.ToString();
            var state = workItem.Fields["System.State"].Value.ToString();
            var workItemType = new BacklogItemType { Name = type };
            return doneColumn.ColumnStates.GetWorkItemTypeStates(workItemType).States.Contains(state);
        }
    }
}
