/*
 * Resolves assignee display names by asking the work item store for a valid name. The store is
 * fetched from the provider on each call, not cached. The string overload first passes the display
 * name through RemoveFromAndTrim at the '<' character and then hands it to the store together with
 * the unique name.
 */
using Microsoft.TeamFoundation.Framework.Client;
using Pelvorix.AldaVio.Domain.Core.Tfs;

namespace Pelvorix.AldaVio.Domain.Core
{
	public class AssigneeService
	{
		public AssigneeService( IWorkItemStoreProvider workItemStoreProvider )
		{
			_workItemStoreProvider = workItemStoreProvider;
		}

		public string GetValidDisplayName( TeamFoundationIdentity teamFoundationIdentity )
		{
            return _workItemStoreProvider.GetWorkItemStore().GetValidDisplayName( teamFoundationIdentity );
		}

        public string GetValidDisplayName(string displayName, string uniqueName)
	    {
            return _workItemStoreProvider.GetWorkItemStore().GetValidDisplayName(GetDisplayNameWithoutUniqueName(displayName), uniqueName);
        }

        /// <summary>
        /// Delegates entirely to StringExtension.RemoveFromAndTrim with '&lt;' as the marker, so
        /// its result depends on that helper.
        /// </summary>
        private string GetDisplayNameWithoutUniqueName(string displayName)
        {
            return StringExtension.RemoveFromAndTrim(displayName, '<');
        }

        private readonly IWorkItemStoreProvider _workItemStoreProvider;
    }
}
