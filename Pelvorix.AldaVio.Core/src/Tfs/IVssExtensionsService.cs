/*
 * Looks up an extension by publisher and id in a team project collection, or tests whether it
 * exists.
 */
using Microsoft.TeamFoundation.Client;

namespace Pelvorix.AldaVio.Core.Tfs
{
	public interface IVssExtensionsService
	{
		VssExtension GetVssExtension(TfsTeamProjectCollection tfsTeamProjectCollection, string publisher, string id);

		bool IsVssExtensionExists(TfsTeamProjectCollection tfsTeamProjectCollection, string publisher, string id);
	}
}
