/*
 * Contract for obtaining the TFS work item store and the team project collection it belongs to.
 */
namespace Pelvorix.AldaVio.Domain.Daos
{
    using Microsoft.TeamFoundation.Client;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;

    public interface IStoreFactory
    {
        WorkItemStore GetStore();

        TfsTeamProjectCollection GetTeamProjectCollection();
    }
}
