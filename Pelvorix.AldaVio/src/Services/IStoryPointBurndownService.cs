/*
 * Declares one parameterless call returning the story point burndown Points.
 */
using Pelvorix.AldaVio.Daos;

namespace Pelvorix.AldaVio.Services
{
    public interface IStoryPointBurndownService
    {
        Points GetStoryPointBurndownPoints();
    }
}
