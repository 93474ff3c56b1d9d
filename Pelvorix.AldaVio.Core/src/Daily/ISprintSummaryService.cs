/*
 * Builds a summary for one iteration of a named project.
 */
namespace Pelvorix.AldaVio.Core.Daily
{
    using Pelvorix.AldaVio.Core.Daily.Models;

    public interface ISprintSummaryService
    {
        SprintSummary GetSprintSummary(string projectName, int iterationId);
    }
}
