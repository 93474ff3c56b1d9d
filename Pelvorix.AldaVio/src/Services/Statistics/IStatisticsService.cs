using Pelvorix.AldaVio.Projects;

namespace Pelvorix.AldaVio.Services.Statistics
{
    /// <summary>
    /// Service that calculates iteration statistics.
    /// </summary>
    public interface IStatisticsService
    {
        /// <summary>
        /// create the statistics for a given iteration.
        /// </summary>
        /// <param name="iterationId">Work item tracking iteration id.</param>
        /// <returns>Return the statistics for the given iteration.</returns>
        IIterationStatistics CalculateFor(IProject project, int iterationId);
    }
}
