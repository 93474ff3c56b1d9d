/*
 * Serves the work item store held by the injected application context. It opens no connection of
 * its own and cannot supply a team project collection.
 */
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Daos;
using Pelvorix.AldaVio.Domain.Models.Context;
using System;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code
{
    public class SessionStoreFactory : IStoreFactory
    {
        private readonly IApplicationContext applicationContext;

        public SessionStoreFactory(IApplicationContext applicationContext)
        {
            this.applicationContext = applicationContext;
        }

        public WorkItemStore GetStore()
        {
            return applicationContext.WorkItemStore;
        }

        public TfsTeamProjectCollection GetTeamProjectCollection()
        {
            // Callers must not ask this factory for a collection, because this call always throws.
            throw new NotSupportedException();
        }
    }
}
