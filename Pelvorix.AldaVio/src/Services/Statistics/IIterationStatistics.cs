/*
 * Exposes getter-only figures for one iteration, as IStatisticsService.CalculateFor returns them,
 * including counts, sums, percentages and a string-keyed count map.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Services.Statistics
{
    public interface IIterationStatistics
    {
        int TotalNbWorkItems { get; }

        double TotalEstimate { get; }

        double TotalRemaining { get; }

        double StoryPoints { get; }

        int NbDone { get; }

        int NbNotDone { get; }

        bool HasItemsToCommit { get; }

        double PercentageOpen { get; }

        double PercentageClose { get; }

        Dictionary<string, int> BacklogItemCount { get; }
    }
}
