/*
 * Contract exposing the full readiness report plus the iteration check on its own.
 */
using System.Collections.Generic;

namespace Pelvorix.AldaVio.Domain.Services.FastTrack
{
    public interface IFastTrackConfigurationValidator
    {
        Dictionary<FastTrackConfigurationTest, bool> GetAllTestResults();

        bool IsIterationSelected();
    }
}
