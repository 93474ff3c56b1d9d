using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Services.Statistics
{
    /// <summary>
    /// IIterationStatistics interface.
    /// </summary>
    public interface IIterationStatistics
    {
        /// <summary>
        /// Gets the total number of work items.
        /// </summary>
        int TotalNbWorkItems { get; }

        /// <summary>
        /// Gets the estimate total.
        /// </summary>
        double EstimateTotal { get; }

        /// <summary>
        /// Gets the total hour remaining.
        /// </summary>
        double HourRemainingTotal { get; }

        /// <summary>
        /// Gets or sets the original hour remaining total.
        /// </summary>
        double OriginalHourRemainingTotal { get; set; }

        /// <summary>
        /// Gets the total done hours.
        /// </summary>
        double DoneHours { get; }

        /// <summary>
        /// Gets the total story points.
        /// </summary>
        double StoryPoints { get; }

        /// <summary>
        /// Gets the total done story points.
        /// </summary>
        double DoneStoryPoints { get; }

        /// <summary>
        /// Gets the total story points in work in progress state.
        /// </summary>
        double NotDoneStoryPoints { get; }

        /// <summary>
        /// Gets the NbDone.
        /// </summary>
        int NbDone { get; }

        /// <summary>
        /// Gets the NbNotDone.
        /// </summary>
        int NbNotDone { get; }

        /// <summary>
        /// Gets the percentage of items that are open (they are not done yet).
        /// </summary>
        double PercentageOpen { get; }

        /// <summary>
        /// Gets the percentage of items that are done.
        /// </summary>
        double PercentageClose { get; }

        /// <summary>
        /// Gets the number of backlog item grouped by state.
        /// </summary>
        Dictionary<string, int> BacklogItemCount { get; }
    }
}
