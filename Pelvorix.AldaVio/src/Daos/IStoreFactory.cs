/*
 * Supplies a work item store and a team project collection to its callers.
 */
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Daos
{
    public interface IStoreFactory
    {
        WorkItemStore GetStore();
        TfsTeamProjectCollection GetTeamProjectCollection();
    }
}
