/*
 * Fetches an installed extension through a REST call whose URL joins the collection's Name, the
 * installed-apps contribution path, the publisher and the id; the existence check reuses that same
 * fetch.
 */
using Microsoft.TeamFoundation.Client;
using Pelvorix.AldaVio.Domain.Projects.Queries;

namespace Pelvorix.AldaVio.Core.Tfs.RestServices
{
    public class RestfulVssExtensionsService:IVssExtensionsService
    {
        public VssExtension GetVssExtension(TfsTeamProjectCollection tfsTeamProjectCollection, string publisher, string id)
        {
            string url = UrlBuilder.Combine(GetExtensionsUrl(tfsTeamProjectCollection), publisher, id);
            VssExtension extension = TfsApiHandler.CallSync<VssExtension>(url);

            return extension;
        }

		public bool IsVssExtensionExists(TfsTeamProjectCollection tfsTeamProjectCollection, string publisher, string id)
    	{
			// Any non-null result counts as existing, so each check issues the full request.
			return GetVssExtension(tfsTeamProjectCollection, publisher, id) != null;
    	}

    	private string GetExtensionsUrl(TfsTeamProjectCollection tfsTeamProjectCollection)
        {
            return UrlBuilder.Combine(tfsTeamProjectCollection.Name, "_apis/Contribution/InstalledApps");
        }
    }
}
