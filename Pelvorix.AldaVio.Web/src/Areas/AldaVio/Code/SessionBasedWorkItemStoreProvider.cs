/*
 * Serves the work item store and collection already placed in the application context.
 * ConnectToCollection returns that existing collection rather than opening a new one. All three
 * methods see whatever Initialize stored, or null before it runs.
 */
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Core.Tfs;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public class SessionBasedWorkItemStoreProvider : IWorkItemStoreProvider
    {
        private readonly IApplicationContext applicationContext;

        public SessionBasedWorkItemStoreProvider(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public WorkItemStore GetWorkItemStore()
        {
            return applicationContext.WorkItemStore;
        }

        public TfsTeamProjectCollection ConnectToCollection()
        {
            return applicationContext.TfsTeamProjectCollection;
        }

        public T GetService<T>()
        {
            return applicationContext.TfsTeamProjectCollection.GetService<T>();
        }
    }
}
