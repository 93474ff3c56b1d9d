/*
 * Turns an iteration's statistics and its backlog into a display model. Story point, work item and
 * hour totals are copied across, and three completion percentages are derived from them. The
 * backlog's optional start and end dates become text, and each backlog item type count is paired
 * with a colour from the configuration engine. The injected configuration engine is used only for
 * those colours.
 */
using System;
using Pelvorix.AldaVio.Domain.Models;
using Pelvorix.AldaVio.Domain.Properties;
using Pelvorix.AldaVio.Domain.Services.Configuration;
using Pelvorix.AldaVio.Domain.Services.Statistics;
using Pelvorix.AldaVio.Web.Areas.AldaVio.Models.ViewModels.ProductBacklog;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Models.Presenters.ProductBacklog
{
    public class IterationStatisticsPresenter : IIterationStatisticsPresenter
    {
        private readonly IConfigurationEngine configurationEngine;

        public IterationStatisticsPresenter(IConfigurationEngine configurationEngine)
        {
            this.configurationEngine = configurationEngine;
        }

        /// <summary>
        /// Every number comes from the statistics; the backlog is read only for its dates. Hours
        /// progress compares DoneHours against OriginalHourRemainingTotal, the same figure shown as
        /// TotalHours, not against the current remaining hours.
        /// </summary>
        public IterationStatisticsViewModel GetIterationStatisticsViewModel(IIterationStatistics iterationStatistics, Backlog backlog)
        {
            var viewModel = new IterationStatisticsViewModel
                                {
                                    TotalStoryPoints = iterationStatistics.StoryPoints,
                                    DoneStoryPoints = iterationStatistics.DoneStoryPoints,
                                    NotDoneStoryPoints = iterationStatistics.NotDoneStoryPoints,
                                    PercentStoryPoints = CalculatePercentage(iterationStatistics.DoneStoryPoints, iterationStatistics.StoryPoints),
                                    TotalWorkItems = iterationStatistics.TotalNbWorkItems,
                                    DoneWorkItems = iterationStatistics.NbDone,
                                    NotDoneWorkItems = iterationStatistics.NbNotDone,
                                    PercentWorkItems = CalculatePercentage(iterationStatistics.NbDone, iterationStatistics.TotalNbWorkItems),
                                    TotalHours = iterationStatistics.OriginalHourRemainingTotal,
                                    RamainingHours = iterationStatistics.HourRemainingTotal,
                                    PercentHours = CalculatePercentage(iterationStatistics.DoneHours, iterationStatistics.OriginalHourRemainingTotal),
                                    StartDate = GetDateFromBacklog(backlog.StartDate, true),
                                    EndDate = GetDateFromBacklog(backlog.EndDate, false)
                                };

            // Adds one entry per key of BacklogItemCount, in that collection's enumeration order,
            // and colours each by looking up the same type key in the configuration engine.
            foreach (var item in iterationStatistics.BacklogItemCount)
            {
                viewModel.BacklogItemTypes.Add(new BacklogItemTypeCountViewModel
                {
                    Type = item.Key,
                    Count = item.Value,
                    Color = configurationEngine.GetColorFor(item.Key)
                });
            }

            return viewModel;
        }

        /// <summary>
        /// A missing date is replaced by a localized prompt resource chosen by isStartDate, so the
        /// view always receives text. A present date uses the pattern "d MMM yyyy": the day without
        /// a leading zero, the abbreviated month name from the current culture, and a four-digit
        /// year.
        /// </summary>
        private string GetDateFromBacklog(DateTime? date, bool isStartDate)
        {
            if (!date.HasValue)
                return isStartDate ? Resources.SetStartDate : Resources.SetEndDate;

            return date.Value.ToString("d MMM yyyy");
        }

        /// <summary>
        /// Returns a whole-number percentage held in a double. A non-positive total returns 0
        /// before any division, which also avoids dividing by zero, and a non-positive done value
        /// returns 0 as well. Otherwise the result is truncated, not rounded: done 7 of total 9
        /// gives 77.77…, which is returned as 77.
        /// </summary>
        private static double CalculatePercentage(double done, double total)
        {
            if (total <= 0)
                return 0;

            if (done <= 0)
                return 0;

            return Math.Truncate(done * 100 / total);
        }
    }
}
