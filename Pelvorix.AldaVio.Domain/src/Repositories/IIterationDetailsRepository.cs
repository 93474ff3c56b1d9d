/*
 * Saves iteration details and loads them back by integer iteration id.
 */
using Pelvorix.AldaVio.Domain.Models;

namespace Pelvorix.AldaVio.Domain.Repositories
{
    public interface IIterationDetailsRepository
    {
        void SaveIterationDetails(IterationDetails iterationDetails);

        IterationDetails LoadIterationDetails(int iterationId);
    }
}
