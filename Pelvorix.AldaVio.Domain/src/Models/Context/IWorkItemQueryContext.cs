/*
 * Holds three settable counts: work items to get, work items fetched, and the total.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context
{
	public interface IWorkItemQueryContext
	{
		int NumberOfWorkItemsToGet { get; set; }

		int NumberOfWorkItemsFetched { get; set; }

		int TotalNumberOfWorkItems { get; set; }
	}
}
