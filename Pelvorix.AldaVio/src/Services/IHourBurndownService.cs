using Pelvorix.AldaVio.Daos;

namespace Pelvorix.AldaVio.Services
{
    /// <summary>
    /// Retrieves the points for the hour burndown daily graph
    /// </summary>
    public interface IHourBurndownService
    {
        /// <summary>
        /// get the a starting the sprint and ending at the sprint, containing the total Estimate/Remaining of the sprint and today.
        /// </summary>
        Points GetHourBurndownPoints();
    }
}
