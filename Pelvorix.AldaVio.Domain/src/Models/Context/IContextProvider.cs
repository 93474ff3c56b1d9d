/*
 * Read access to the current web access context and the server request context.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	using Microsoft.TeamFoundation.Framework.Server;
	using Microsoft.TeamFoundation.Server.WebAccess;

	public interface IContextProvider
	{
		TfsWebContext WebContext { get; }

		IVssRequestContext RequestContext { get; }
	}
}
