/*
 * Fetches work items by a query object, a raw query string, a parent or child query, or a list of
 * ids.
 */
namespace Pelvorix.AldaVio.Core.Tfs
{
    using System.Collections.Generic;

    public interface IWorkItemQueryService
    {
        IEnumerable<IWorkItem> GetWorkItems(WorkItemQuery query);
        IEnumerable<IWorkItem> GetWorkItems(string wiql);
        IEnumerable<IWorkItem> GetWorkItems(ChildWorkItemQuery queryParameters);
        IEnumerable<IWorkItem> GetWorkItems(ParentWorkItemQuery queryParameters);
        IEnumerable<IWorkItem> GetWorkItems(IEnumerable<int> ids);
        /// <summary>
        /// This overload also names which fields to include.
        /// </summary>
        IEnumerable<IWorkItem> GetWorkItems(IEnumerable<int> ids, IEnumerable<string> includeFields);
    }
}
