/*
 * A mutable holder of three work item counts that callers set and read; it has no logic of its
 * own.
 */
namespace Pelvorix.AldaVio.Domain.Models.Context {
	public class WorkItemQueryContext : IWorkItemQueryContext {

        public int NumberOfWorkItemsToGet { get; set; }

        public int NumberOfWorkItemsFetched { get; set; }

        public int TotalNumberOfWorkItems { get; set; }

	}
}
