/*
 * Contract for reading the fast-track configuration, finding a column by name, and saving it.
 */
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    public interface IFastTrackConfigurationRepository
    {
        FastTrackConfiguration GetFastTrackConfiguration();

        FastTrackColumn FindByName(string name);

        void Save(FastTrackConfiguration fastTrackConfiguration);
    }
}
