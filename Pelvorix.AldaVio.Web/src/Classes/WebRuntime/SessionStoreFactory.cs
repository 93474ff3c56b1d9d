/*
 * Hands out the work item store of the injected user context, reading it from that context again
 * on every GetStore call.
 */
using Microsoft.TeamFoundation.Client;
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Daos;

namespace Pelvorix.AldaVio.Web.Classes.WebRuntime
{
	public class SessionStoreFactory : IStoreFactory
	{
		private readonly IUserContext userContext;

		public SessionStoreFactory(IUserContext userContext)
		{
			this.userContext = userContext;
		}

		public WorkItemStore GetStore()
		{
			return userContext.WorkItemStore;
		}
	}
}
