/*
 * Runs a WIQL string against the work item store given at construction and returns the matching
 * work items.
 */
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Domain.Services.SunsetGraph
{
    public class WorkItemQueryEngine
    {
        readonly WorkItemStore store;

        public WorkItemQueryEngine(WorkItemStore store)
        {
            this.store = store;
        }

        public WorkItemCollection Execute(string wiql) => new Query(store, wiql).RunQuery();
    }
}
