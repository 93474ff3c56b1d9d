/*
 * Calculates IIterationStatistics for one iteration of a project.
 */
using Pelvorix.AldaVio.Domain.Projects;

namespace Pelvorix.AldaVio.Domain.Services.Statistics
{
    /// <summary>
    /// StatisticsService Interface.
    /// </summary>
    public interface IStatisticsService
    {
        /// <summary>
        /// calculateFirstDayOnly defaults to false, as in the IHourBurndownService overload of the
        /// same shape.
        /// </summary>
        IIterationStatistics CalculateFor(IProject project, int iterationId, bool calculateFirstDayOnly = false);
    }
}
