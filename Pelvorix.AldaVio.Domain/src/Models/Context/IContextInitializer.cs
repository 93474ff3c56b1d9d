/*
 * A write-only WebContext, the setter side matching IContextProvider's getter.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	using Microsoft.TeamFoundation.Server.WebAccess;

	public interface IContextInitializer
	{
		TfsWebContext WebContext { set; }
	}
}
