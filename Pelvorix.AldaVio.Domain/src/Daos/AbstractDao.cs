/*
 * Base for data-access classes, giving subclasses the injected application context.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;
using Pelvorix.AldaVio.Domain.Models.Context;

namespace Pelvorix.AldaVio.Domain.Daos
{
	public abstract class AbstractDao
	{
		protected readonly IApplicationContext ApplicationContext;
		/// <summary>
		/// Re-read from the context on each access rather than cached.
		/// </summary>
		protected WorkItemStore WorkItemStore => ApplicationContext.WorkItemStore;

		protected AbstractDao(IApplicationContext applicationContext)
		{
			ApplicationContext = applicationContext;
		}
	}
}
