/*
 * Hands out work item tracking objects: the WorkItemStore, a connected team project collection,
 * and any service by type.
 */
namespace Pelvorix.AldaVio.Domain.Core.Tfs
{
    using Microsoft.TeamFoundation.Client;
    using Microsoft.TeamFoundation.WorkItemTracking.Client;

    public interface IWorkItemStoreProvider
    {
        WorkItemStore GetWorkItemStore();
		TfsTeamProjectCollection ConnectToCollection();
        T GetService<T>();
    }
}
